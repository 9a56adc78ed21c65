/*
 * Drives the player avatar through three states: preGame, inGame and dead. It starts in preGame
 * with movement removed and velocity zeroed. It moves to inGame when
 * ScoreGame_MatchGameState.TriggerInGame fires, and that state attaches input-driven movement. In
 * inGame, a collision with an Enemy-tagged object leads to dead through ActionDeath, which plays
 * effects, shows game-over text, broadcasts "gameOver" and destroys the entity's GameObject.
 * TriggerRestart always returns false, so dead has no working way out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreGame_Avatar : StateMachine
{
	public GameObject model;
	public MoveBehaviour moveFromInput;
	public TextMesh prefabTextGameOver;
	public List<WeightedString> gameOverStrings;
	
	void Start ()
	{
		//  Avatar State Machine********************
		AddRootState("Avatar");
		
			State sPreGame = rootState.AddState("preGame", ActionPreGameEntry);
			State sInGame = rootState.AddState("inGame", ActionInGameEntry);
			State sDead = rootState.AddState("dead", ActionDeadEntry);
			
			rootState.initialState = sPreGame;
			
				sPreGame.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerInGame), null, sInGame);
				sInGame.AddTransition(new Trigger(TriggerDeath), ActionDeath, sDead);
				sDead.AddTransition(new Trigger(TriggerRestart), null, sInGame);
		//*****************************************
	}
	
	public void ActionPreGameEntry ()
	{
		entity.MoveBehaviour = null;
		entity.rigidbody.velocity = Vector3.zero;
	}
	
	public void ActionInGameEntry ()
	{
		entity.MoveBehaviour = moveFromInput;
		// Propulsion is read from the same GameObject that holds moveFromInput.
		entity.Propulsion = moveFromInput.GetComponent<Propulsion>();
	}
	
	public void ActionDeadEntry ()
	{
		model.active = false;
	}
	
	public bool TriggerDeath ()
	{
		Collision c = CollidedWithTag("Enemy");
		if (c != null)
			return true;
		return false;
	}
	
	public void ActionDeath ()
	{
		VisualEffectDeath();
		
		WeightedString random = WeightedString.GetRandom(gameOverStrings);
		// Halves the drawn entry's weight, for example from 1 to 0.5.
		random.weight *= 0.5f;
		Vector3 pos = entity.transform.position;
		pos.z = 1f;
		Effect.InstantiateText (prefabTextGameOver, pos, random.value);

		SoundEffectDeath();
		// DONT_REQUIRE_LISTENER lets the broadcast go out even when nothing listens for
		// "gameOver".
		Messenger.Broadcast("gameOver", MessengerMode.DONT_REQUIRE_LISTENER);

		Destroy(entity.gameObject);
	}
	
	public bool TriggerRestart ()
	{
		return false;
	}
	
	//  Utility functions*********************************
	private void SoundEffectDeath ()
	{
		Hashtable audioParms = new Hashtable();
		// Plays every clip in the avatar-death list at the avatar's position, reusing one
		// parameter table for all of them.
		foreach (AudioClip clip in Assets.a.audioAvatarDeath)
		{
			audioParms["position"] = entity.transform.position;
			Effect.SoundEffect(clip, audioParms);
		}
	}

	public void VisualEffectDeath ()
	{
		DeathTrailEffect();
		Effect.DetachTrailRenderer(entity.transform, false);
		Instantiate(Assets.a.pfxDeath, transform.position, Assets.a.pfxDeath.rotation);
	}	
	private void DeathTrailEffect ()
	{ 
		TrailRenderer tr = GetComponentInChildren<TrailRenderer>();
	}
	//***************************************************
}
