using UnityEngine;

// A mod for an EntityComponent
public class EntityComponentMod : MonoBehaviour{
	[System.NonSerialized]
	protected EntityComponent component;
	
	/// <summary>
	/// Reaches the component on the same object through the AddMod message; if nothing on the
	/// object takes it, the mod stays unlinked.
	/// </summary>
	private void OnEnable(){
		SendMessage("AddMod", this, SendMessageOptions.DontRequireReceiver);
	}
	private void OnDisable(){
		// Only unlinks when it was linked; a mod that never found its component is skipped.
		if(component != null){
			component.RemoveMod(this);
		}
	}
	
	public virtual void SetupFromEntityComponent(EntityComponent newComponent){
		component = newComponent;
		Setup();
	}
	
	// default setup to happen at start, can be overriden by mods
	virtual protected void Setup(){}
	
	public void ProcessBase(){ Process(); }
	virtual protected void Process(){}
}
