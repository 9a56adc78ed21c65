/*
 * Makes an entity shadow a tagged target during the game and move on its own afterwards. In game
 * it clears its Propulsion and MoveBehaviour and copies the target's position each tick, searching
 * for the target by tag again while it is missing. After the game it switches to
 * postGameMoveBehaviour until the pre-game trigger sends it back to inGame.
 */
using UnityEngine;

public class ScoreGame_Follower : StateMachine
{
	public					string	targetTag;
	public					MoveBehaviour postGameMoveBehaviour;
	
	private	EntityController	target;
	
	// Use this for initialization
	void Start()
	{
		AddRootState("Follower", null, null, null);
		
		State inGame	= rootState.AddState("inGame", ActionInGameEntry, null, ActionInGameActive);
		State postGame	= rootState.AddState("postGame", ActionPostGameEntry, null, null);
		
		rootState.initialState = inGame;
		
		inGame.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerPostGame), null, postGame);
		postGame.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerPreGame), null, inGame);
	}
	
	public void ActionInGameEntry()
	{
		entity.Propulsion	= null;
		entity.MoveBehaviour= null;
	}
	
	public void ActionInGameActive()
	{
		if (target == null)
		{
			target		= EntityController.FindWithTag(targetTag);
		}
		if (target != null)
		{
			entity.transform.position	= target.transform.position;
		}
	}


	public void ActionPostGameEntry()
	{
		entity.MoveBehaviour	= postGameMoveBehaviour;
		entity.Propulsion 	= postGameMoveBehaviour.GetComponent<Propulsion>();
	}

}
