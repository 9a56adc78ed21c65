using UnityEngine;
using System.Collections.Generic;

// Process decisions, turn into wants for propulsion
public class MoveBehaviour : EntityComponentBase{
	[HideInInspector, SerializeField] public bool gizmoGoalPosition = false;
	[HideInInspector, SerializeField] public bool gizmoGoalVelocity = false;
	[HideInInspector, SerializeField] public bool gizmoGoalOrientation = false;
	[HideInInspector, SerializeField] public bool gizmoActualVelocity = false;
	[SerializeField, HideInInspector]public bool guiActualSpeed = false;
	[HideInInspector, SerializeField] public bool guiGoalSpeed = false;
	[SerializeField, HideInInspector]public bool guiGoalAngularVelocity = false;
	public Goal finalGoal;
	[HideInInspector, SerializeField]public float debugLineLength = 0.2f;
	
	[System.NonSerialized, HideInInspector]public List<Targeter> targeters = new List<Targeter>(); // what sets position velocity or orientation?
	
	public List<Goal> goals = new List<Goal>();
	
	private bool ready = true;
	[System.NonSerialized]
	public bool canMove = true;
	
	/// <summary>
	/// Re-entering when already current lets targeters reset when this behaviour comes back on.
	/// </summary>
	override public void OnEnable(){
		base.OnEnable();
		if(entity != null && entity.MoveBehaviourIsCurrent(this)){
			OnEntry();
		}
	}
		
	// linking
	override public void MakeLinks(){
		RemoveLinks();
		
		if(enabled){
			Transform potentialController = transform; // check this object for an entity controller
			
			// loop through all parents to find an entity controller
			do{
				// Same parent search as for components; with no controller found, the behaviour
				// switches itself off.
				entity = potentialController.GetComponent<EntityController>();
				
				if(entity == null)
					potentialController = potentialController.parent;
			}while(entity == null && potentialController != null);
			
			// if still no entity controller is found
			if(entity == null){
				enabled = false;
				return;
			}
			
			// The first behaviour to link becomes the current one; later ones wait until they are
			// set as current.
			if(entity.MoveBehaviour == null){ // if the entity has no default movebehaviour, set this one as that
				entity.MoveBehaviour = this;
			}
		}
	}
	protected override bool RemoveLinks(){
		// Null entries come from targeters destroyed without unregistering.
		CleanupTargeterList();
		
		// Exit runs while the controller link still exists, and the controller's current behaviour
		// is cleared before the link drops.
		if(entity != null && entity.MoveBehaviourIsCurrent(this)){	// remove self from controller
			OnExit();
		}
		
		// links from the controller
		if(entity != null){
			if(entity.MoveBehaviour == this){ entity.MoveBehaviour = null;}; // remove self from controller
			entity = null; // remove controller from self
			return true;
		}
		return false;
	}
	
	
	public void CleanupTargeterList(){
		while(targeters.Contains(null)){
			targeters.Remove(null);
		}
	}
	
	protected override void FixedProcess(){
		if(ready){ // basic thread locking (not really used so far)			
			// Goals are rebuilt every physics step, so targeters must add theirs again each step
			// before propulsion reads them.
			goals.Clear();
			
			// ask targeters for suggestions
			foreach(Targeter t in targeters){
				t.ProcessBase();
			}
			
			// do the movement
			if(entity.Propulsion != null && canMove){
				entity.Propulsion.ProcessBase();
			}
		}
	}
	
	public void OnEntryBase(){ // called when behaviour becomes the current behaviour
		OnEntry();
	}
	public void OnExitBase(){ // called when behaviour stops becoming the current behaviour
		OnExit();
	}
	protected void OnEntry(){ // called when behaviour becomes the current behaviour
		foreach(Targeter t in targeters){
			t.OnEntry();
		}
	}
	protected void OnExit(){ // called when behaviour stops becoming the current behaviour		
	}
	
	private void OnDrawGizmos(){
		if(entity != null && entity.MoveBehaviourIsCurrent(this)){
			// goal positions
			if(gizmoGoalPosition){
				Gizmos.color = Color.blue;
				foreach(Goal g in goals){
					// A zero position is treated as no position goal and not drawn.
					if(g.position != Vector3.zero){
						Gizmos.DrawLine(entity.transform.position, g.position); // blue
					}
				}
			}
			// goal velocity
			if(gizmoGoalVelocity)
				DrawGizmoLine(entity.transform.position, entity.transform.position + finalGoal.velocity, Color.green);
			
			// goal orientation
			if(gizmoGoalOrientation){
				Gizmos.color = Color.red;
				if(finalGoal.orientationVector != Vector3.zero){
					Vector3 displayVector = finalGoal.orientationVector;
					displayVector.Normalize();
					displayVector *= 1f;
					Gizmos.DrawLine(entity.transform.position, entity.transform.position + displayVector);
				}
			}
			// actual velocity
			if(gizmoActualVelocity && entity != null)
				DrawGizmoLine(entity.transform.position, entity.transform.position + entity.rigidbody.velocity, Color.yellow);
		}
	}
	
	void OnGUI(){
		if(entity != null && entity.MoveBehaviourIsCurrent(this)){
			Vector3 controllerPos = Camera.main.WorldToScreenPoint(entity.transform.position);
			Rect debugRect = new Rect(controllerPos.x, Screen.height-controllerPos.y, 2000f, 500f);
			GUILayout.BeginArea(debugRect);
		
			// actual speed
			if(guiActualSpeed)
				GUILayout.Label("ActualSpeed: " + entity.rigidbody.velocity.magnitude);
			
			// goal velocity
			if(guiGoalSpeed)
				GUILayout.Label("GoalSpeed: " + Mathf.Round(finalGoal.velocity.magnitude)); //debug text
			
			// goal angular velocity
			if(guiGoalAngularVelocity)
				GUILayout.Label("GoalOrientation: " + finalGoal.angularVelocity);
			
			GUILayout.EndArea();
		}
	}
	
	private void DrawGizmoLine(Vector3 fromPos, Vector3 toPos, Color color){
		Gizmos.color = color;
		
		Vector3 displayVector = toPos - fromPos;
		// Scales the drawn line, e.g. a velocity of 10 with length 0.2 draws 2 units.
		displayVector *= debugLineLength;
		toPos = fromPos + displayVector;
		Gizmos.DrawLine(fromPos, toPos);
	}
	
	public bool IsMoving(){
		// Moving means a position goal not yet reached or a velocity goal that is not zero.
		if(finalGoal.usePosition && finalGoal.position != entity.transform.position || finalGoal.useVelocity && finalGoal.velocity != Vector3.zero){
			return true;
		}
		return false;
	}
	
	public void AddTargeter(Targeter newTargeter){
		targeters.Add(newTargeter);
		// The targeter is added before it is set up, so it already counts as held during its own
		// setup.
		newTargeter.SetupFromMoveBehaviour(this);
		if(entity != null && entity.MoveBehaviourIsCurrent(this)){
			newTargeter.OnEntry();
		}
	}
	public void RemoveTargeter(Targeter oldTargeter){
		if(targeters == null) targeters = new List<Targeter>();
		targeters.Remove(oldTargeter);
	}
	public bool HasTargeter(Targeter inTargeter){ // whether the given targeter is contained here
		foreach(Targeter t in targeters){
			if(t == inTargeter){
				return true;
			}
		}
		return false;
	}
	public Targeter GetTargeter(string inName){ // return first instance of an targeter with the given name
		foreach(Targeter t in targeters){
			if(t.name == inName){
				return t;
			}
		}
		return null;
	}
	
	public string InputMovementSummary(){ // review which types of movement this movebehaviour has access to
		string summary = string.Empty;
		if(HasPositionInput())
			summary += "position ";
		if(HasDirectionInput())
			summary += "direction ";
		if(HasVelocityInput())
			summary += "velocity ";
		
		return summary;
	}
	
	public bool HasMovementInput(){
		foreach(Targeter t in targeters){
			// Direction and velocity outputs are enum values; 0 counts as no output.
			if(t.outputPosition || t.outputDirection != OutputType.None || t.outputVelocity != OutputType.None){
				return true;
			}
		}
		return false;
	}
	public bool HasDirectionInput(){
		foreach(Targeter t in targeters){
			if(t.outputDirection != OutputType.None){
				return true;
			}
		}
		return false;
	}
	public bool HasPositionInput(){
		if(targeters == null){
			print("targeters is null");
		}
		if(targeters.Count > 0 && targeters[0] == null){
			print("targeters[0] is null");
		}
		foreach(Targeter t in targeters){
			if(t.outputPosition){
				return true;
			}
		}
		return false;
	}
	public bool HasVelocityInput(){
		foreach(Targeter t in targeters){
			if(t.outputVelocity != OutputType.None){
				return true;
			}
		}
		return false;
	}
	public bool HasOrientationVectorInput(){
		if(targeters == null){return false;}
		foreach(Targeter t in targeters){
			if(t.outputOrientationVector != OutputType.None){
				return true;
			}
		}
		return false;
	}
}
