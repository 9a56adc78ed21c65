using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Pass-through script inbetween the physics object and the movebehaviour
[System.Serializable]
public class EntityController : MonoBehaviour{
	[HideInInspector,SerializeField]
	public MoveBehaviour initialMoveBehaviour;
	[SerializeField,HideInInspector]
	public Propulsion initialPropulsion;
	
	[SerializeField]
	private MoveBehaviour moveBehaviour;
	[SerializeField]
	private Propulsion propulsion;
	
	[HideInInspector,SerializeField]
	public ConfigurableJoint configurableJoint;
	[SerializeField,HideInInspector]
	private bool useRigidbody = false;
	private Collider[] disabledColliders = new Collider[0];
	[HideInInspector,SerializeField]
	public List<EntityComponent> entityComponentList = new List<EntityComponent>();
	[HideInInspector,SerializeField]
	public Hashtable v = new Hashtable(); // variables
	[SerializeField,HideInInspector]
	private List<RDebuggable> debugList = new List<RDebuggable>(); // list of entity components to display stuff on the gui (set automatically)
		
	public List<string> messages = new List<string>();
	
	public bool lockMovement2D = true;
	public bool lockRotation2D = true;
	public MoveBehaviour MoveBehaviour{
		set{
			// Assigning the current behaviour again does nothing; otherwise the old one exits
			// before the new one enters, and the rigidbody is switched on in between.
			if(value != moveBehaviour){ // if the new value is different...
				if(moveBehaviour){
					moveBehaviour.OnExitBase(); // leave the current behaviour
				}
				EnableRigidbody();
				moveBehaviour = value; // set the new behaviour
				if(moveBehaviour){
					moveBehaviour.OnEntryBase(); // enter the new behaviour
				}
			}
		}
		get{ return moveBehaviour;}
	}
	public Propulsion Propulsion{
		set{
			if(value != propulsion){ // if the new value is different...
				if(propulsion){
					propulsion.OnExit(); // leave the current behaviour
				}
				propulsion = value; // set the new behaviour
				if(propulsion){
					propulsion.OnEntry(); // enter the new behaviour
				}
			}
		}
		get{ return propulsion;}
	}
	public bool UseRigidbody{
		set{
			if(value){
				EnableRigidbody();
			}else{
				DisableRigidbody();
			}
		}
		get{ return useRigidbody;}
	}

	virtual public void OnEnable(){
	}
	virtual public void OnDisable(){
		EntityRemoveLinks();
	}
	virtual public void EntityMakeLinks(){
		// Only clears the component list; components add themselves back when they link.
		RemoveLinks();
	}
	virtual protected void EntityRemoveLinks(){
		RemoveLinks();
		// Clears the list, then tells every child to drop its own link to this controller.
		BroadcastMessage("RemoveLinks", SendMessageOptions.DontRequireReceiver);
	}
	void RemoveLinks(){
		entityComponentList = new List<EntityComponent>();
	}
	
	void Start(){
		// The rigidbody is only added at start when the serialized flag asks for it.
		if(useRigidbody){
			EnableRigidbody();
		}
	}
	// Process the brain
	void Update(){
		foreach(EntityComponent ec in entityComponentList){
			ec.ProcessBase();
		}
	}
	void LateUpdate(){
		foreach(EntityComponent ec in entityComponentList){ // tell all entitycomponents to process
			ec.LateProcessBase();
		}
		
		// Components see this frame's messages during LateProcess before any destroy, and the list
		// is cleared at the end of every frame.
		if(HasMessage("destroy")){ // destroy the entity if needed
			Destroy(gameObject);
		}
		
		ClearMessages(); // clear messages for the next frame
	}
	void FixedUpdate(){
		foreach(EntityComponent ec in entityComponentList){ // tell all entitycomponents to process
			ec.FixedProcessBase();
		}
		
		// Movement only runs when both a move behaviour and a propulsion are set.
		if(this.MoveBehaviour != null && this.Propulsion){
			this.MoveBehaviour.FixedProcessBase();  // translate movebehaviour decisions into phyiscs manipulations
		}
	}
	
	void OnGUI(){
		// Debug display
		Vector3 controllerPos = Camera.main.WorldToScreenPoint(transform.position);
		// Screen y is flipped because GUI space counts down from the top; the debug box sits at
		// the entity's screen position.
		Rect debugRect = new Rect(controllerPos.x, Screen.height-controllerPos.y, 2000f, 500f);
		GUILayout.BeginArea(debugRect);
		
		// transfer any relevant gui info to debuggables
		foreach(RDebuggable db in debugList){
			db.OnDebugGUI();
		}
		
		GUILayout.EndArea();
	}
	
	public void EnableRigidbody(){
		useRigidbody = true;
		
		// Adds a rigidbody when there is none, then sets constraints by the two 2D flags; with
		// both flags off the constraints are left as they were.
		if(rigidbody == null){
			gameObject.AddComponent<Rigidbody>();
		}
		
		// 2d mode starts
		if(lockMovement2D && !lockRotation2D){
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
		}else
		if(!lockMovement2D && lockRotation2D){
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}else
		if(lockMovement2D && lockRotation2D){
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}
	}
	public void DisableRigidbody(){
		useRigidbody = false;
		
		if(rigidbody != null){
			// Removed at once instead of at frame end, so code later in the same frame no longer
			// sees a rigidbody.
			DestroyImmediate(rigidbody);
		}
	}
	public void EnableColliders(){
		// Only turns back on the objects found by the last DisableColliders call; before any such
		// call the array is empty.
		foreach(Collider col in disabledColliders){
			col.gameObject.active = true;
		}
	}
	public void DisableColliders(){
		// Stores what was switched off so EnableColliders can restore exactly that set.
		disabledColliders = GetComponentsInChildren<Collider>();
		foreach(Collider col in disabledColliders){
			col.gameObject.active = false;
		}
	}
	
	public bool MoveBehaviourIsCurrent(MoveBehaviour behaviourToTest){
		if(behaviourToTest == moveBehaviour){
			return true;
		}
		
		return false;
	}
	
	// messaging	
	void OnCollisionEnter(Collision collision) {
		foreach(EntityComponent ec in entityComponentList){		
			ec.EntityCollisionEnter(collision);
		}
	}
	void OnCollisionStay(Collision collision) {
		foreach(EntityComponent ec in entityComponentList){
			ec.EntityCollisionStay(collision);
		}
	}
	void OnCollisionExit(Collision collision){
		foreach(EntityComponent ec in entityComponentList){
			ec.EntityCollisionExit(collision);
		}
	}
	
	// messaging
	public void OnTriggerEnter(Collider other){
		// The event carries the component name of the other collider's trigger part, or an empty
		// name when it has none.
		TriggerEvent triggerEvent = new TriggerEvent();
		
		string componentName = string.Empty;
		TriggerComponent otherTriggerComponent = other.GetComponent<TriggerComponent>();
		if(otherTriggerComponent != null){
			componentName = otherTriggerComponent.componentName;
		}
		
		triggerEvent.Setup(other, componentName);
		
		this.EntityTriggerEnter(triggerEvent);
	}
	public void OnTriggerStay(Collider other){
		TriggerEvent triggerEvent = new TriggerEvent();
		
		string componentName = string.Empty;
		TriggerComponent otherTriggerComponent = other.GetComponent<TriggerComponent>();
		if(otherTriggerComponent != null){
			componentName = otherTriggerComponent.componentName;
		}
		
		triggerEvent.Setup(other, componentName);
		
		this.EntityTriggerStay(triggerEvent);
	}
	public void OnTriggerExit(Collider other){
		TriggerEvent triggerEvent = new TriggerEvent();
		
		string componentName = string.Empty;
		TriggerComponent otherTriggerComponent = other.GetComponent<TriggerComponent>();
		if(otherTriggerComponent != null){
			componentName = otherTriggerComponent.componentName;
		}
		
		triggerEvent.Setup(other, componentName);
		
		this.EntityTriggerExit(triggerEvent);
	}
	
	// children of the intended parent also recieve this
	public void EntityTriggerEnter(TriggerEvent triggerEvent){
		foreach(EntityComponent ec in entityComponentList){
			ec.EntityTriggerEnter(triggerEvent);
		}
	}
	public void EntityTriggerExit(TriggerEvent triggerEvent){
		foreach(EntityComponent ec in entityComponentList){
			ec.EntityTriggerExit(triggerEvent);
		}
	}
	public void EntityTriggerStay(TriggerEvent triggerEvent){
		foreach(EntityComponent ec in entityComponentList){
			ec.EntityTriggerStay(triggerEvent);
		}
	}
	
	public void OnMouseOver(){
		// Sent to this object and all its children; a missing receiver is not an error.
		BroadcastMessage("EntityMouseOver", SendMessageOptions.DontRequireReceiver);
		
		if(Input.GetMouseButtonDown(0)){
			BroadcastMessage("EntityLeftClick", SendMessageOptions.DontRequireReceiver);
		}
		if(Input.GetMouseButtonDown(1)){
			BroadcastMessage("EntityRightClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public bool IsMoving(){
		if(moveBehaviour != null && moveBehaviour.IsMoving()){	return true;}
		return false;
	}
	
	public void AddEntityComponentBase(EntityComponentBase newEntityComponentBase){ // adds an entitycomponent to the list of entitycomponents for an entity
		if(newEntityComponentBase != null){
			newEntityComponentBase.SetupFromController(this);
		}
	}
		
	public void AddEntityComponent(EntityComponent newEntityComponent){ // adds an entitycomponent to the list of entitycomponents for an entity
		// Keeps the list usable even if serialization left it null.
		if(entityComponentList == null) entityComponentList = new List<EntityComponent>();
		if(newEntityComponent != null){
			newEntityComponent.SetupFromController(this);
			entityComponentList.Add(newEntityComponent);
		}
	}
	public void RemoveEntityComponent(EntityComponent oldEntityComponent){ // removes an entitycomponent from the list of entitycomponents for an entity
		if(entityComponentList == null) entityComponentList = new List<EntityComponent>();
		if(oldEntityComponent != null){
			entityComponentList.Remove(oldEntityComponent);
		}
	}
	/// <summary>
	/// Returns the first match in link order, including subclasses of T.
	/// </summary>
	public EntityComponent GetEntityComponent<T>() where T : Component{ // return first instance of an entitycomponent
		foreach(EntityComponent ec in entityComponentList){
			if(ec is T){
				return ec;
			}
		}
		return null;
	}
	public EntityComponent GetEntityComponent(System.Type inType){ // return first instance of an entitycomponent
		foreach(EntityComponent ec in entityComponentList){
			// Exact type match only; subclasses are not returned.
			if(ec.GetType().Equals(inType)){
				return ec;
			}
		}
		return null;
	}
	public EntityComponent GetEntityComponentByName(string inName){ // return first instance of an entitycomponent with the given name
		foreach(EntityComponent ec in entityComponentList){
			if(ec.componentName == inName){
				return ec;
			}
		}
		return null;
	}
	public List<Component> GetAllEntityComponents<T>(){ // returns all instances of an entitycomponent
		List<Component> foundEntityComponents = new List<Component>();
		
		foreach(EntityComponent ec in entityComponentList){
			if(ec is T){
				foundEntityComponents.Add(ec);
			}
		}
		return foundEntityComponents;
	}
	
	public void SetVar(string key, object newValue){ // add a variable (simple shortcut to accessing the hashtable directly)
		// Adds the key when new and overwrites it when present, so setting a key twice never
		// throws.
		if(v.ContainsKey(key) == false)
			v.Add(key, newValue);
		
		v[key] = newValue;
	}
	public object GetVar(string key){ // get a variable (simple shortcut to accessing the hashtable directly)
		// An unknown key returns null, not an error.
		return v[key];
	}
	public bool ContainsVar(string key){ // check whether a variable has been added (simple shortcut to accessing the hashtable directly)
		return v.Contains(key);
	}
	
	public void AddDebuggable(RDebuggable newDebuggable){
		// Keeps each debuggable at most once, so its overlay is drawn once per frame.
		if(debugList.Contains(newDebuggable) == false){
			debugList.Add(newDebuggable);
		}
	}
	public void RemoveDebuggable(RDebuggable oldDebuggable){
		if(debugList.Contains(oldDebuggable)){
			debugList.Remove(oldDebuggable);
		}
	}
	
	public void ChangeLayerTo(int newLayer){ // changes the layer of this entity
		Transform[] transforms = GetComponentsInChildren<Transform>();
		foreach(Transform tr in transforms){
			tr.gameObject.layer = newLayer;
		}
	}
	
	// -- Controller searching ---
	public static EntityController FindWithTag(string inTag){
		GameObject searchedGameobject = GameObject.FindWithTag(inTag);
		if(searchedGameobject != null){
			EntityController searchedController = searchedGameobject.GetComponent<EntityController>();
			return searchedController;
		}
		return null;
	}
	
	public static EntityController FindClosestWithTag(string inTag, Vector3 position){
		GameObject[] gameobjects = GameObject.FindGameObjectsWithTag(inTag);
		if(gameobjects.Length > 0){
			// Every object with the tag is expected to carry an EntityController.
			EntityController closestController = gameobjects[0].GetComponent<EntityController>();
			
			EntityController tempController;
			// As the first object is checked again, ties keep the earlier one.
			float smallestDistance = (position - closestController.transform.position).magnitude;
			float tempDistance;
			
			foreach(GameObject currentGameobject in gameobjects){
				tempController = currentGameobject.GetComponent<EntityController>();
				
				tempDistance = (position - tempController.transform.position).magnitude;
				
				if(tempDistance < smallestDistance){
					closestController = tempController;
					smallestDistance = tempDistance;
				}
			}
			
			return closestController;
		}
		return null;	
	}
	
	// -- Variable getting/setting by tag -- 
	public static bool HasVarFromTag(string inTag, string key){
		EntityController tagController = FindWithTag(inTag);
		if(tagController != null){
			return tagController.ContainsVar(key);
		}
		Debug.Log("Could not find entity with tag.");
		return false;
	}
	public static System.Object GetVarFromTag(string inTag, string key){
		EntityController tagController = FindWithTag(inTag);
		if(tagController != null){
			return tagController.GetVar(key);
		}
		Debug.Log("Could not find entity with tag.");
		return null;
	}
	public static void SetVarFromTag(string inTag, string key, System.Object value){
		EntityController tagController = FindWithTag(inTag);
		if(tagController != null){
			tagController.SetVar(key, value);
		}
	}
		
	// -- Messages --
	// add message
	public void AddMessage(string inMessage){
		AddMessage(inMessage, false);
	}
	public void AddMessage(string inMessage, bool debug){
		messages.Add(inMessage);
		if(debug)
			print("messageReceived: " + inMessage);
	}
	// clear messages
	public void ClearMessages(){
		if(messages.Count > 0){
			messages.Clear();
		}
	}
	// has string
	public bool HasMessage(string inMessage){
		// Exact, case sensitive match against this frame's messages.
		if(messages.Contains(inMessage)){
			return true;
		}
		return false;
	}
}
