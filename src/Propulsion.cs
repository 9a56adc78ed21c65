/*
 * A movement driver linked to the nearest EntityController on this object or an ancestor.
 * MakeLinks walks up the hierarchy, disables itself if no controller is found, and registers as
 * the entity's Propulsion only if that slot is empty. ProcessBase runs the per-goal hook on each
 * goal of the entity's MoveBehaviour, stores their combination as finalGoal, then passes it to the
 * final-goal and movement hooks, which subclasses override. The motor helpers add a
 * ConfigurableJoint to the entity on first use.
 */
using UnityEngine;

public class Propulsion : RDebuggable
{
	[SerializeField][HideInInspector]
	public EntityController entity;

	public override void MakeLinks ()
	{
		// Clears any earlier link first, so relinking does not leave this registered on the old
		// entity.
		RemoveLinks();
		if(enabled){
			Transform currTransform = transform;
			do{
				entity = currTransform.GetComponent<EntityController>();
				currTransform = currTransform.parent;
			}while(entity==null && currTransform!=null);
			
			if(entity==null){
				enabled = false;
			}
			else if(entity.Propulsion==null){
				entity.Propulsion = this;
			}
		}
	}

	protected override bool RemoveLinks ()
	{
		if(entity!=null){
			// Clears the slot only if this instance holds it, so another Propulsion stays
			// registered.
			if(entity.Propulsion==this){
				entity.Propulsion = null;
			}
			entity = null;
			return true;
		}
		return false;
	}

	public void SetupFromEntity(EntityController inEntity){
		entity = inEntity;
		Setup ();
	}

	protected virtual void Setup(){}

	public virtual void OnEntry(){}
	public virtual void OnExit(){}




	bool configureJointInWorldSpace = true;


	public virtual void ProcessBase(){
		foreach(Goal goal in entity.MoveBehaviour.goals){
			ProcessGoal(goal);
		}
		entity.MoveBehaviour.finalGoal = Goal.Combine (entity.MoveBehaviour.goals);
		ProcessFinalGoal (entity.MoveBehaviour.finalGoal);
		ProcessMovement(entity.MoveBehaviour.finalGoal);
	}
	
	protected virtual void ProcessMovement(Goal goal){
	}
	
	protected virtual void ProcessGoal( Goal goal){}
	protected virtual void ProcessFinalGoal( Goal goal ){}

	private void CheckConfigurableJoint(){
		if(entity!=null){
			if(entity.configurableJoint==null){
				entity.configurableJoint = entity.gameObject.AddComponent<ConfigurableJoint>();
				entity.configurableJoint.configuredInWorldSpace = configureJointInWorldSpace;
			}
		}
	}

	protected void SetMotorTargetAngularVelocity(Vector3 newTargetAngularVelocity){
		CheckConfigurableJoint();
		entity.configurableJoint.targetAngularVelocity = newTargetAngularVelocity;
	}

	protected void SetMotorAngularYZDriveMode( JointDriveMode newMode ){
		CheckConfigurableJoint ();
		// JointDrive is a struct, so it is copied, changed and assigned back; the write is skipped
		// when the mode already matches.
		if(entity.configurableJoint.angularYZDrive.mode!=newMode){
			JointDrive newDrive = entity.configurableJoint.angularYZDrive;
			newDrive.mode = newMode;
			entity.configurableJoint.angularYZDrive = newDrive;
		}
	}

	protected void SetMotorAngularYZDriveForce(float newForce){
		if(entity!=null){
			CheckConfigurableJoint();
			if(entity.configurableJoint.angularYZDrive.maximumForce!=newForce){
				JointDrive newDrive = entity.configurableJoint.angularYZDrive;
				newDrive.maximumForce = newForce;
				entity.configurableJoint.angularYZDrive = newDrive;
			}
		}
	}
}
