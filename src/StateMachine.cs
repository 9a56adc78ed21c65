/*
 * A component that runs a hierarchical state graph and buffers the physics contacts reported to
 * it, so that transition triggers can query them. While the component is enabled and a root
 * exists, each Entity* callback records its event and forwards it to the graph. Process runs
 * PreProcess, steps the root, executes the returned actions in order, publishes the active state
 * names into the entity's vars, then runs PostProcess. LateProcess empties every buffer, so
 * queries see only events recorded since the previous LateProcess. The graph is built through
 * AddRootState.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine : EntityComponent {
	protected StateGraph rootState;
	/// <summary>
	/// When set, each state entry and exit is written to the Unity console.
	/// </summary>
	public bool debugStates = false;

	/// <summary>
	/// The Entity* callbacks fill these buffers and ClearRigidbodyEvents empties them. Arrival
	/// order is kept, so the first match is the earliest recorded event.
	/// </summary>
	protected List<TriggerEvent> triggerEnters = new List<TriggerEvent>();
	protected List<TriggerEvent> triggerExits = new List<TriggerEvent>();
	protected List<TriggerEvent> triggerStays = new List<TriggerEvent>();
	protected List<Collision> collisionEnters = new List<Collision>();
	protected List<Collision> collisionExits = new List<Collision>();
	protected List<Collision> collisionStays = new List<Collision>();

	/////
	// When the state machine enters a stategraph state (again, if that's possible), should it exit/stop/leave any substates it has?:
	public bool exitSubstates = true;
	/////

	public bool storeAllCurrentStates = true;
	
	public StateMachine() {
	}

	public override void EntityTriggerEnter (TriggerEvent triggerEvent) {

		// Events are neither buffered nor forwarded while the component is disabled or before a
		// root exists.
		if(enabled && rootState != null) {
			triggerEnters.Add(triggerEvent);
			rootState.OnTriggerEnter(triggerEvent);
		}
	}

	public override void EntityTriggerExit (TriggerEvent triggerEvent) {

		if(enabled && rootState != null) {
			triggerExits.Add(triggerEvent);
			rootState.OnTriggerExit(triggerEvent);
		}
	}

	public override void EntityTriggerStay (TriggerEvent triggerEvent) {
		if(enabled && rootState != null) {
			triggerStays.Add(triggerEvent);
			rootState.OnTriggerStay(triggerEvent);
		}
	}

	public override void EntityCollisionEnter (Collision collision) {
		if(enabled && rootState != null) {
			collisionEnters.Add(collision);
			rootState.OnCollisionEnter(collision);
		}
	}

	public override void EntityCollisionExit (Collision collision) {
		if(enabled && rootState != null) {
			collisionExits.Add(collision);
			rootState.OnCollisionExit(collision);
		}
	}

	public override void EntityCollisionStay (Collision collision) {
		if(enabled && rootState != null) {
			collisionStays.Add(collision);
			rootState.OnCollisionStay(collision);
		}
	}

	private void ClearRigidbodyEvents() {
		triggerEnters.Clear();
		triggerExits.Clear();
		triggerStays.Clear();
		collisionEnters.Clear();
		collisionExits.Clear();
		collisionStays.Clear();
	}

	/// <summary>
	/// The Triggered* queries search enter events and then stay events, so a match among enters
	/// wins over one among stays.
	/// </summary>
	public TriggerEvent TriggeredAny () {
		List<TriggerEvent> triggered = new List<TriggerEvent>();
		triggered.AddRange(triggerEnters);
		triggered.AddRange(triggerStays);
		
		return AnyInTriggerList(triggered);
	}

	public TriggerEvent TriggeredByTag(string inTag) {
		List<TriggerEvent> triggered = new List<TriggerEvent>();
		triggered.AddRange(triggerEnters);
		triggered.AddRange(triggerStays);
		
		return TagInTriggerList(inTag, triggered);
	}
	
	public TriggerEvent TriggeredByName(string inName) {
		List<TriggerEvent> triggered = new List<TriggerEvent>();
		triggered.AddRange(triggerEnters);
		triggered.AddRange(triggerStays);
		
		return NameInTriggerList(inName, triggered);
	}

	public TriggerEvent TriggeredByTagAndName(string inTag, string inName) {
		List<TriggerEvent> triggered = new List<TriggerEvent>();
		triggered.AddRange(triggerEnters);
		triggered.AddRange(triggerStays);
		
		return TagAndNameInTriggerList(inTag, inName, triggered);
	}
	
	/// <summary>
	/// Both tests must hold on the same event. The flag is read from the EntityController on the
	/// collider's attached rigidbody.
	/// </summary>
	public TriggerEvent TriggeredByNameAndFlag(string inName, string inFlag) {
		List<TriggerEvent> triggered = new List<TriggerEvent>();
		triggered.AddRange(triggerEnters);
		triggered.AddRange(triggerStays);

		return NameAndFlagInTriggerList(inName, inFlag, triggered);
	}

	public TriggerEvent TriggerEnterAny () {
		return AnyInTriggerList(triggerEnters);
	}

	public TriggerEvent TriggerEnterByTag(string inTag) {
		return TagInTriggerList(inTag, triggerEnters);
	}

	public TriggerEvent TriggerEnterByName(string inName) {
		return NameInTriggerList(inName, triggerEnters);
	}

	public TriggerEvent TriggerEnterByTagAndName(string inTag, string inName) {
		return TagAndNameInTriggerList(inTag, inName, triggerEnters);
	}

	public TriggerEvent TriggerExitAny () {
		return AnyInTriggerList(triggerExits);
	}
		
	public TriggerEvent TriggerExitByTag(string inTag) {
		return TagInTriggerList(inTag, triggerExits);
	}
		
	public TriggerEvent TriggerExitByName(string inName) {
		return NameInTriggerList(inName, triggerExits);
	}
	
	public TriggerEvent TriggerExitByTagAndName(string inTag, string inName) {
		return TagAndNameInTriggerList(inTag, inName, triggerExits);
	}


	public TriggerEvent TriggerStayAny () {
		return AnyInTriggerList(triggerStays);
	}

	public TriggerEvent TriggerStayByTag(string inTag) {
		return TagInTriggerList(inTag, triggerStays);
	}
	
	public TriggerEvent TriggerStayByName(string inName) {
		return NameInTriggerList(inName, triggerStays);
	}

	/// <summary>
	/// The CollidedWith* queries likewise put enters before stays. Exit events are searched only by
	/// the CollisionExit* queries.
	/// </summary>
	public Collision CollidedWithAny () {
		List<Collision> collided = new List<Collision>();
		collided.AddRange(collisionEnters);
		collided.AddRange(collisionStays);

		return AnyInCollisionList(collided);
	}

	public Collision CollidedWithTag (string inTag) {
		List<Collision> collided = new List<Collision>();
		collided.AddRange(collisionEnters);
		collided.AddRange(collisionStays);

		return TagInCollisionList(inTag, collided);
	}

	public Collision CollidedWithFlag (string inFlag) {
		List<Collision> collided = new List<Collision>();
		collided.AddRange(collisionEnters);
		collided.AddRange(collisionStays);

		return FlagInCollisionList(inFlag, collided);
	}


	public Collision CollisionEnterAny () {
		return AnyInCollisionList(collisionEnters);
	}

	public Collision CollisionEnterByTag (string inTag) {
		return TagInCollisionList(inTag, collisionEnters);
	}

	public Collision CollisionEnterByFlag (string inFlag) {
		return FlagInCollisionList(inFlag, collisionEnters);
	}

	/// <summary>
	/// Returns the first entered collision whose body has an EntityController that lacks the flag
	/// or holds it false. Bodies without a controller never match.
	/// </summary>
	public Collision CollisionEnterByNotFlag (string inFlag) {
		return NotFlagInCollisionList(inFlag, collisionEnters);
	}

	/// <summary>
	/// Compares collision.transform, the transform of the object hit, by reference.
	/// </summary>
	public Collision CollisionEnterWith (Transform inTransform) {
		return TransformInCollisionList(inTransform, collisionEnters);
	}

	public Collision CollisionExitAny () {
		return AnyInCollisionList(collisionExits);
	}

	public Collision CollisionExitByTag (string inTag) {
		return TagInCollisionList(inTag, collisionExits);
	}

	public Collision CollisionStayAny () {
		return AnyInCollisionList(collisionStays);
	}
	
	public Collision CollisionStayByTag (string inTag) {
		return TagInCollisionList(inTag, collisionStays);
	}

	/// <summary>
	/// Returns the earliest buffered event, or null when the list is empty. Every search helper
	/// below likewise returns null when nothing matches.
	/// </summary>
	private TriggerEvent AnyInTriggerList (List<TriggerEvent> triggerEventList) {
		if (triggerEventList.Count > 0) return triggerEventList[0];
		return null;
	}
	
	private TriggerEvent TagInTriggerList (string inTag, List<TriggerEvent> triggerEventList) {
		foreach(TriggerEvent triggerEvent in triggerEventList) {
			if(Condition.TriggeredByTag(triggerEvent.collider, inTag)) return triggerEvent;
		}
		return null;
	}

	private TriggerEvent NameInTriggerList (string inName, List<TriggerEvent> triggerEventList) {
		foreach(TriggerEvent triggerEvent in triggerEventList) {
			if(triggerEvent.name == inName) return triggerEvent;
		}
		return null;
	}
	
	private TriggerEvent TagAndNameInTriggerList (string inTag, string inName, List<TriggerEvent> triggerEventList) {
		foreach(TriggerEvent triggerEvent in triggerEventList) {
			if(Condition.TriggeredByTag(triggerEvent.collider, inTag) && triggerEvent.name == inName) return triggerEvent;
		}
		return null;
	}

	private TriggerEvent NameAndFlagInTriggerList (string inName, string inFlag, List<TriggerEvent> triggerEventList) {
		foreach(TriggerEvent triggerEvent in triggerEventList) {
			if(NameAndFlagInTriggerEvent(inName, inFlag, triggerEvent)) return triggerEvent;
		}
		return null;
	}

	/// <summary>
	/// The name must match exactly, and the flag var must be a bool set to true.
	/// </summary>
	public bool NameAndFlagInTriggerEvent (string inName, string inFlag, TriggerEvent triggerEvent) {
		if(triggerEvent.name == inName && Condition.TriggeredByFlag(triggerEvent.collider, inFlag)) return true;
		return false;
	}

	private Collision AnyInCollisionList (List<Collision> collisionList) {
		if (collisionList.Count > 0) return collisionList[0];
		return null;
	}

	private Collision TagInCollisionList (string inTag, List<Collision> collisionList) {
		foreach(Collision collision in collisionList) {
			if(Condition.CollidedWithTag(collision, inTag)) return collision;
		}
		return null;
	}

	private Collision FlagInCollisionList (string inFlag, List<Collision> collisionList) {
		foreach(Collision collision in collisionList) {
			if(Condition.CollidedWithFlag(collision, inFlag)) return collision;
		}
		return null;
	}

	private Collision NotFlagInCollisionList (string inFlag, List<Collision> collisionList) {
		foreach(Collision collision in collisionList) {
			if(Condition.CollidedWithNotFlag(collision, inFlag)) return collision;
		}
		return null;
	}

	private Collision TransformInCollisionList (Transform inTransform, List<Collision> collisionList) {
		foreach(Collision collision in collisionList) {
			if(collision.transform == inTransform) return collision;
		}
		return null;
	}

	/// <summary>
	/// Clears the root, so until AddRootState runs, events are dropped and Process steps nothing.
	/// </summary>
	protected override void Setup() {
		rootState = null;
	}

	protected override void Process() {

		PreProcess();
	
		if(rootState != null) {
			// The first call only enters the initial child and gathers its entry actions.
			// Afterwards at most one transition fires per call, because each graph either fires
			// its current child's transition or delegates to that child.
			State.Result result = rootState.Process(debugStates);
			// Actions run in list order, so exits precede the transition action, which precedes
			// entries. Null entries, such as a transition created without an action, are skipped.
			foreach(Action action in result.actions) {
				if(action != null) action ();
			}

			if(entity != null) {
				// Name recurses to the active leaf, so "state" holds the deepest state's name and
				// "states" holds the path from the root down.
				entity.v["state"] = rootState.Name;
				if(storeAllCurrentStates) {
					entity.v["states"] = rootState.Names;
				}
			}
			else {
				print("entity destroyed!");
			}
		}

		PostProcess();
	}

	/// <summary>
	/// Runs after Process, so buffered contacts last through the state step and are gone for the
	/// next Process call unless recorded again.
	/// </summary>
	protected override void LateProcess() {
		ClearRigidbodyEvents();
	}

	protected virtual void PreProcess() {}
	protected virtual void PostProcess() {}

	/// <summary>
	/// Creates the top graph with no parent, which ends ProcessDown's upward walk. It copies this
	/// component's exitSubstates onto the root, and children added with AddState inherit that
	/// value.
	/// </summary>
	protected StateGraph AddRootState(string inName, Action inEntryAction = null, Action inExitAction = null, Action inActiveAction = null) {
		rootState = new StateGraph();
		rootState.Setup(inName, null, inEntryAction, inExitAction, inActiveAction);
		rootState.exitSubstates = exitSubstates;
		return rootState;
	}
}
