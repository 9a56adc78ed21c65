using UnityEngine;
using System.Collections.Generic;

// Components that perform decisive elements of the entity's function
public class EntityComponent : EntityComponentBase{
	private LinkedList<EntityComponentMod> modList = new LinkedList<EntityComponentMod>(); // list of mods to this component
	
	[SerializeField,HideInInspector]
	public bool editorShowComponent = true;
	
	public EntityComponent() : base() {}
	
	// linking
	public override void MakeLinks(){
		// Drops any earlier link first, so enabling twice never leaves this component in the
		// controller's list twice.
		RemoveLinks();
		
		if(enabled){
			// Walks up from this object through its parents, so a controller on this object or any
			// ancestor is used and the nearest one wins.
			Transform potentialController = transform; // check this object for an entity controller
			
			// loop through all parents to find an entity controller
			do{
				entity = potentialController.GetComponent<EntityController>();
				
				if(entity == null)
					potentialController = potentialController.parent;
			}while(entity == null && potentialController != null);
			
			// if still no entity controller is found
			if(entity == null){
				// With no controller anywhere above, the component switches itself off instead of
				// running unlinked.
				enabled = false;
				return;
			}
			
			entity.AddEntityComponent(this); // link to entity
		}
	}
	protected override bool RemoveLinks(){
		if(entity != null){
			entity.RemoveEntityComponent(this); // link from the entity
			entity = null; // link from other entitycomponents
			return true;
		}
		return false;
	}
	
	// processes
	public override void ProcessBase(){
		base.ProcessBase();
		foreach(EntityComponentMod mod in modList){
			mod.ProcessBase();
		}
	}
	public override void FixedProcessBase(){		
		// A disabled component that is still linked is unhooked here on its next physics step.
		if(enabled){
			FixedProcess();
		}else if(entity != null){
			entity.RemoveEntityComponent(this); // link from the entity
			entity = null;
		}else{
			print("Disabled script is being processed, but has no link");
		}
	}
	override protected void  FixedProcess (){} // does nothing on base
	
	public virtual void LateProcessBase(){
		LateProcess();
	}
	virtual protected void LateProcess(){} // does nothing on base
	
	// mods
	public void AddMod(EntityComponentMod newMod){ // adds a mod to the list of mods for this component
		if(newMod != null){
			// The mod is set up with this component before it is stored, so a mod is never in the
			// list without its component.
			newMod.SetupFromEntityComponent(this);
			modList.AddLast(newMod);
		}
	}
	public void RemoveMod(EntityComponentMod oldMod){ // removes a mod from the list of mods for this component
		if(oldMod != null){
			modList.Remove(oldMod);
		}
	}
	
	// received entitycontroller messages
	public virtual void EntityTriggerEnter(TriggerEvent triggerEvent){}
	public virtual void EntityTriggerExit(TriggerEvent triggerEvent){}
	public virtual void EntityTriggerStay(TriggerEvent triggerEvent){}
	public virtual void EntityCollisionEnter(Collision collision){}
	public virtual void EntityCollisionExit(Collision collision){}
	public virtual void EntityCollisionStay(Collision collision){}
}
