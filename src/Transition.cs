/*
 * Data for one edge: a trigger the enclosing graph tests, an optional action, the target state,
 * and a level saying which graph handles the switch.
 */
using UnityEngine;

public class Transition {
	public Transition () {}

	public State targetState {get; private set;}
	public Trigger isTriggered {get;private set;}
	public Action action {get; private set;}
	public int level {get; private set;}

	public void Setup (Trigger inIsTriggered, Action inAction, State inTargetState, int inLevel) {
		targetState = inTargetState;
		isTriggered = inIsTriggered;
		action = inAction;
		level = inLevel;
	}
}
