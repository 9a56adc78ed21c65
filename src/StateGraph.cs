/*
 * A state that holds child states and drives one of them as current. On first use Process enters
 * the initial child. After that it fires the current child's first triggered transition or lets
 * the child process, and returns the actions to run in order. A transition's level decides where
 * it is handled: 0 here, a positive level passes up through parents, and a negative level descends
 * through ProcessDown. Physics events reach this graph's own handler first and then the current
 * child's, so every graph on the active path sees them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateGraph : State {
	public State initialState;
	public State currentState;
	public List<State> states = new List<State>();

	public StateGraph() {}

	public override void OnTriggerEnter (TriggerEvent triggerEvent) {
		base.OnTriggerEnter(triggerEvent);
		if (currentState != null) {
			currentState.OnTriggerEnter(triggerEvent);
		}
	}
	
	public override void OnTriggerExit (TriggerEvent triggerEvent) {
		base.OnTriggerExit(triggerEvent);
		if (currentState != null) {
			currentState.OnTriggerExit(triggerEvent);
		}
	}
	
	public override void OnTriggerStay (TriggerEvent triggerEvent) {
		base.OnTriggerStay(triggerEvent);
		if (currentState != null) {
			currentState.OnTriggerStay(triggerEvent);
		}
	}
	
	public override void OnCollisionEnter (Collision collision) {
		base.OnCollisionEnter(collision);
		if (currentState != null) {
			currentState.OnCollisionEnter(collision);
		}
	}
	
	public override void OnCollisionExit (Collision collision) {
		base.OnCollisionExit(collision);
		if (currentState != null) {
			currentState.OnCollisionExit(collision);
		}
	}
	
	public override void OnCollisionStay (Collision collision) {
		base.OnCollisionStay(collision);
		if (currentState != null) {
			currentState.OnCollisionStay(collision);
		}
	}

	/// <summary>
	/// Recurses down the current states, so the root reports the name of the active leaf. It falls
	/// back to this graph's own name when nothing is current.
	/// </summary>
	public override string Name {
		get {
			if (currentState != null) {
				return currentState.Name;
			}
			return name;
		}
		protected set {
			name = Name;
		}
	}
	/// <summary>
	/// Lists names from this graph down to the active leaf, e.g. ["Root", "Combat", "Attack"].
	/// </summary>
	public override List<string> Names {
		get {
			List<string> names = new List<string>();
			names.Add(realName);
			if (currentState != null) {
				names.AddRange(currentState.Names);
			}
			return names;
		}
	}

	/// <summary>
	/// This graph's entry action comes before the current child's, and the child's actions are
	/// included only when exitSubstates is set. exitActions likewise puts this graph's exit action
	/// before its children's.
	/// </summary>
	public override List<Action> entryActions {
		set {}
		get {
			List<Action> actions = new List<Action>();
			actions.Add(entryAction);
			if (exitSubstates && currentState != null) {
				actions.AddRange(currentState.entryActions);
			}
			return actions;
		}
	}

	public override List<Action> exitActions {
		set {}
		get {
			List<Action> actions = new List<Action>();
			actions.Add(exitAction);
			if (exitSubstates && currentState != null) {
				actions.AddRange(currentState.exitActions);
			}
			return actions;
		}
	}

	public override List<Transition> Transitions {
		set {}
		get {
			List<Transition> transitionList = new List<Transition>();
			transitionList.AddRange(currentState.Transitions);
			transitionList.AddRange(transitions);
			return transitionList;
		}
		
	}

	public override Result Process (bool debugStates) {
		Transition passedTransition = null;
		Result result = new Result();
		if (currentState == null) {
			currentState = initialState;

			result.actions.AddRange(currentState.entryActions);

			if(debugStates) Debug.Log(currentState.Name+": entry");
			return result;
		}
		
		// Only the current child's own list is scanned here. Transitions of deeper children are
		// tested when that child's Process runs, so at most one transition fires per call.
		foreach(Transition transition in currentState.transitions) {
			if(transition.isTriggered()) {
				passedTransition = transition;
				break;
			}
		}

		if(passedTransition != null) {
			result.transition = passedTransition;
			result.level = passedTransition.level;
		}
		else {
			result = currentState.Process(debugStates);
		}

		if(result.transition != null) {
			// Level 0: exit the current child, run the transition action, enter the target, then
			// append this graph's per-tick action. Clearing the transition stops enclosing graphs
			// from acting on it again.
			if (result.level == 0) {
				State targetState = result.transition.targetState;

				result.actions.AddRange(currentState.exitActions);

				if(debugStates) Debug.Log(currentState.realName+": exit");

				result.actions.Add(result.transition.action);

				result.actions.AddRange(targetState.entryActions);

				if(debugStates) Debug.Log(targetState.realName+": entry");
				
				currentState = targetState;

				result.actions.Add(action);

				result.transition = null;

			}
			else if (result.level > 0) {

				// Positive level: leave the child and hand the transition up with one level less.
				// For example, level 1 from inside graph G makes G's parent see level 0 and switch
				// away from G. G's exit list then holds only its own action, since its current
				// state is null.
				result.actions.AddRange(currentState.exitActions);

				if(debugStates) Debug.Log(currentState.realName+": exit");

				currentState = null;
				result.level--;

			}
			else {
				// Negative level: ProcessDown starts at the target's parent and climbs -level
				// graphs up to this one. This graph exits its current child, and each graph on the
				// way down is then entered.
				State targetState = result.transition.targetState;
				StateGraph targetParent = targetState.parent;

				result.actions.Add(result.transition.action);

				result.actions.AddRange(targetParent.ProcessDown(targetState, -result.level, debugStates));

				result.transition = null;

			}
		}
		else {
			result.actions.Add(action);
		}

		return result;
	}

	/// <summary>
	/// The level counts how many parents to climb before entering begins. Entry then proceeds from
	/// the top down, and each graph exits its previous current state before entering the next.
	/// </summary>
	public List<Action> ProcessDown(State state, int level, bool debugStates) {
		List<Action> actions = new List<Action>();

		if(level > 0) {
			// A graph that is not active is entered afresh: with exitSubstates its remembered substate
			// was exited when the graph was left, so it is neither entered nor exited again.
			State active = this;
			while(active.parent != null && active.parent.currentState == active) active = active.parent;
			if(exitSubstates && active.parent != null) currentState = null;
			actions.AddRange(parent.ProcessDown(this, level-1, debugStates));
		}

		if (currentState != null) {
			actions.AddRange(currentState.exitActions);
			if(debugStates) Debug.Log(currentState.realName+": exit");
		}

		currentState = state;

		actions.AddRange(state.entryActions);
		if(debugStates) Debug.Log(state.realName+": entry");

		return actions;
	}

	/// <summary>
	/// The new child copies this graph's exitSubstates. AddStateGraph leaves the new graph at the
	/// field's default of true.
	/// </summary>
	public State AddState(string inName, Action inEntryAction = null, Action inExitAction = null, Action inAction = null) {
		State newState = new State();
		newState.Setup(inName, this, inEntryAction, inExitAction, inAction);
		newState.exitSubstates = exitSubstates;
		states.Add(newState);
		return newState;
	}

	public StateGraph AddStateGraph(string inName, Action inEntryAction = null, Action inExitAction = null, Action inAction = null) {
		StateGraph newStateGraph = new StateGraph();
		newStateGraph.Setup(inName, this, inEntryAction, inExitAction, inAction);
		states.Add(newStateGraph);
		return newStateGraph;
	}

	/// <summary>
	/// Searches direct children only and returns the first match, or null if there is none.
	/// </summary>
	public State GetStateByName(string inName) {
		foreach(State state in states) {
			if(state.realName == inName) {
				return state;
			}
		}
		return null;
	}

	public StateGraph GetStateGraphByName(string inName) {
		foreach(State state in states) {
			if(state is StateGraph) {
				StateGraph stateGraph = state as StateGraph;
				if(stateGraph.name == inName) {
					return stateGraph;
				}
			}
		}
		return null;
	}
}
