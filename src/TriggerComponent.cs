/*
 * Forwards this object's trigger enter, stay and exit events, and mouse-over, to its entity. Each
 * collider is wrapped with this component's name in a TriggerEvent so the entity can tell which
 * trigger fired.
 */
using UnityEngine;

public class TriggerComponent : EntityComponent {

	public TriggerComponent() {
	}

	protected override void FixedProcess ()
	{
	}
	
	void OnTriggerEnter( Collider other ){
		TriggerEvent trigger = new TriggerEvent();
		trigger.Setup(other,componentName);
		entity.EntityTriggerEnter( trigger );
	}

	void OnTriggerStay(Collider other){
		TriggerEvent trigger = new TriggerEvent();
		trigger.Setup(other, componentName);
		entity.EntityTriggerStay( trigger );
	}

	void OnTriggerExit( Collider other ){
		TriggerEvent trigger = new TriggerEvent();
		trigger.Setup(other,componentName);
		entity.EntityTriggerExit( trigger );
	}

	void OnMouseOver (){
		entity.OnMouseOver();
	}
}

public class TriggerEvent{

	public TriggerEvent(){
		
	}

	public Collider collider{ get; private set; }
	public string name{ get; private set; }

	/// <summary>
	/// Both properties are set only here, so a new TriggerEvent has a null collider and name until
	/// Setup runs.
	/// </summary>
	public void Setup( Collider inCollider, string inName ){
		collider = inCollider;
		name = inName;
	}
}
