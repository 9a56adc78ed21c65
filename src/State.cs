/*
 * A single state in a hierarchical machine. Setup stores its name, parent graph, and entry, exit
 * and per-tick actions, replacing each null with a no-op, and AddTransition attaches transitions.
 * Process only reports this state's per-tick action; the enclosing StateGraph reads entryActions,
 * exitActions and transitions to decide what runs. Physics events go to optional handlers
 * installed through SetupTriggerActions and SetupCollisionActions.
 */
using System.Collections.Generic;
using UnityEngine;

public class State {
	/// <summary>
	/// What one Process call hands back: the actions in run order, plus a transition and level
	/// still left for an enclosing graph to handle.
	/// </summary>
	public class Result {
		public List<Action> actions = new List<Action>();
		public Transition transition;
		public int level;
	}
	
	public StateGraph parent;

	protected string name;

	/////
	// When the state machine enters this state (root, stategraph state), should it exit/stop/leave any substates it has (including when the transition comes from outside the substate itself)?:
	public bool exitSubstates = true;
	/////

	public List<Transition> transitions = new List<Transition>();
	
	public State() {
	}

	/// <summary>
	/// Null until a Setup*Actions call. The On* methods check for null, so events that arrive
	/// before setup are ignored.
	/// </summary>
	private TriggerAction triggerEnterAction {get;set;}
	private TriggerAction triggerExitAction {get;set;}
	private TriggerAction triggerStayAction {get;set;}
	private CollisionAction collisionEnterAction {get;set;}
	private CollisionAction collisionExitAction {get;set;}
	private CollisionAction collisionStayAction {get;set;}

	/// <summary>
	/// Each null argument becomes a no-op, so after this call every trigger handler is set.
	/// </summary>
	public virtual void SetupTriggerActions (TriggerAction inTriggerEnterAction, TriggerAction inTriggerExitAction, TriggerAction inTriggerStayAction) {
		if (inTriggerEnterAction != null) {
			triggerEnterAction = inTriggerEnterAction;
		}
		else {
			triggerEnterAction = new TriggerAction(TriggerActionEmpty);
		}
		if (inTriggerExitAction != null) {
			triggerExitAction = inTriggerExitAction;
		}
		else {
			triggerExitAction = new TriggerAction(TriggerActionEmpty);
		}
		if (inTriggerStayAction != null) {
			triggerStayAction = inTriggerStayAction;
		}
		else {
			triggerStayAction = new TriggerAction(TriggerActionEmpty);
		}
	}

	public virtual void SetupCollisionActions (CollisionAction inCollisionEnterAction, CollisionAction inCollisionExitAction, CollisionAction inCollisionStayAction) {
		if (inCollisionEnterAction != null) {
			collisionEnterAction = inCollisionEnterAction;
		}
		else {
			collisionEnterAction = new CollisionAction(CollisionActionEmpty);
		}
		if (inCollisionExitAction != null) {
			collisionExitAction = inCollisionExitAction;
		}
		else {
			collisionExitAction = new CollisionAction(CollisionActionEmpty);
		}
		if (inCollisionStayAction != null) {
			collisionStayAction = inCollisionStayAction;
		}
		else {
			collisionStayAction = new CollisionAction(CollisionActionEmpty);
		}
	}

	public virtual void OnTriggerEnter (TriggerEvent triggerEvent) {
		if (triggerEnterAction != null) triggerEnterAction(triggerEvent);
	}

	public virtual void OnTriggerExit (TriggerEvent triggerEvent) {
		if (triggerExitAction != null) triggerExitAction(triggerEvent);
	}

	public virtual void OnTriggerStay (TriggerEvent triggerEvent) {
		if (triggerStayAction != null) triggerStayAction(triggerEvent);
	}

	public virtual void OnCollisionEnter (Collision collision) {
		if (collisionEnterAction != null) collisionEnterAction(collision);
	}

	public virtual void OnCollisionExit (Collision collision) {
		if (collisionExitAction != null) collisionExitAction(collision);
	}

	public virtual void OnCollisionStay (Collision collision) {
		if (collisionStayAction != null) collisionStayAction(collision);
	}

	public void TriggerActionEmpty(TriggerEvent triggerEvent) {}
	public void CollisionActionEmpty(Collision collision) {}

	/// <summary>
	/// StateGraph overrides the getter to report its deepest current state, so realName is the way
	/// to read this state's own name.
	/// </summary>
	public virtual string Name {
		protected set { name = value; }
		get { return name; }
	}
	public string realName {
		get { return name; }
	}
	public virtual List<string> Names {
		get {
			List<string> names = new List<string>();
			names.Add(realName);
			return names;
		}
	}

	protected Action entryAction {set;get;}
	protected Action exitAction {set;get;}
	public Action action {protected set;get;}
	/// <summary>
	/// Always returns a new one-element list, and the setter ignores assignments. Before Setup the
	/// element is null, and the machine skips null when running actions.
	/// </summary>
	public virtual List<Action> entryActions {
		set {}
		get {
			List<Action> actions = new List<Action>();
			actions.Add(entryAction);
			return actions;
		}
	}
	public virtual List<Action> exitActions {
		set {}
		get {
			List<Action> actions = new List<Action>();
			actions.Add(exitAction);
			return actions;
		}
	}

	/// <summary>
	/// Returns the live list, so a caller that changes it changes this state's transitions.
	/// </summary>
	public virtual List<Transition> Transitions {
		set {}
		get {
			return transitions;
		}
	}

	public virtual void Setup (string inName, StateGraph inParent, Action inEntryAction, Action inExitAction, Action inAction) {
		name = inName;
		parent = inParent;

		if (inEntryAction != null) {
			entryAction = inEntryAction;
		}
		else {
			entryAction = ActionEmpty;
		}

		if (inExitAction != null) {
			exitAction = inExitAction;
		}
		else {
			exitAction = ActionEmpty;
		}

		if (inAction != null) {
			action = inAction;
		}
		else {
			action = ActionEmpty;
		}
	}

	/// <summary>
	/// A plain state never proposes a transition itself. The enclosing graph tests its transitions
	/// before calling this.
	/// </summary>
	public virtual Result Process (bool debugStates) {
		Result result = new Result();

		result.actions.Add(action);
		return result;
	}

	/// <summary>
	/// Order matters: the enclosing graph fires the first transition whose trigger returns true.
	/// Transition explains the meaning of inLevel.
	/// </summary>
	public void AddTransition(Trigger inIsTriggered, Action inAction, State inTargetState, int inLevel = 0) {
		transitions.Add(NewTransition(inIsTriggered, inAction, inTargetState, inLevel));
	}

	protected Transition NewTransition(Trigger inIsTriggered, Action inAction, State inTargetState, int inLevel) {
		Transition newTransition = new Transition();
		newTransition.Setup(inIsTriggered, inAction, inTargetState, inLevel);
		return newTransition;
	}

	public void ActionEmpty() {
	}
}
