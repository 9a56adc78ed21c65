/*
 * Base for parts attached to an entity, holding the controller link and forwarding controller
 * calls to overridable Setup and Process hooks.
 */
using UnityEngine;

public class EntityComponentBase : RDebuggable{
	[HideInInspector]
	public EntityController entity;
	public string componentName;
	public void SetupFromController(EntityController newEntity){
		// Stored before Setup runs so overrides can use entity.
		entity = newEntity;
		
		Setup();
		SetupChildren();
	}
	protected virtual void Setup(){}
	protected virtual void SetupChildren(){}
	
	public virtual void ProcessBase(){
		Process();
	}
	virtual protected void Process(){}
	public virtual void FixedProcessBase(){
		FixedProcess();
	}
	virtual protected void FixedProcess(){}
	
	override public void  MakeLinks (){
		// Only announces itself upward when already linked; a receiver is required.
		if(entity){
			SendMessageUpwards("AddEntityComponentBase", this, SendMessageOptions.RequireReceiver);	
		}
	}
	
	protected override bool  RemoveLinks (){
		if(entity != null){
			entity = null; // remove controller from self
			return true;
		}
		return false;
	}
}
