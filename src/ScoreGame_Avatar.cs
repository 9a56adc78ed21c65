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
		this.AddRootState("Avatar");
		
			State sPreGame = this.rootState.AddState("preGame", new Action(this.ActionPreGameEntry));
			State sInGame = this.rootState.AddState("inGame", new Action(this.ActionInGameEntry));
			State sDead = this.rootState.AddState("dead", new Action(this.ActionDeadEntry));
			
			this.rootState.initialState = sPreGame;
			
				sPreGame.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerInGame), null, sInGame);
				sInGame.AddTransition(new Trigger(this.TriggerDeath), new Action(this.ActionDeath), sDead);
				sDead.AddTransition(new Trigger(this.TriggerRestart), null, sInGame);
		//*****************************************
	}
	
	public void ActionPreGameEntry ()
	{
		// Clearing the mover and velocity keeps the ship still until the match state's trigger
		// moves it in-game.
		this.entity.MoveBehaviour = null;
		this.entity.rigidbody.velocity = Vector3.zero;
	}
	
	public void ActionInGameEntry ()
	{
		this.entity.MoveBehaviour = this.moveFromInput;
		this.entity.Propulsion = this.moveFromInput.GetComponent<Propulsion>();
	}
	
	public void ActionDeadEntry ()
	{
		this.model.active = false;
	}
	
	public bool TriggerDeath ()
	{
		Collision c = this.CollidedWithTag("Enemy");
		if (c != null)
			return true;
		return false;
	}
	
	public void ActionDeath ()
	{
		this.VisualEffectDeath();
		
		WeightedString random = WeightedString.GetRandom(this.gameOverStrings);
		random.weight *= 0.5f;
		Vector3 pos = this.entity.transform.position;
		// The text goes at a fixed depth, not the ship's own z.
		pos.z = 1f;
		Effect.InstantiateText (this.prefabTextGameOver, pos, random.value);

		this.SoundEffectDeath();
		// DONT_REQUIRE_LISTENER lets this go out even if nothing listens for "gameOver".
		Messenger.Broadcast("gameOver", MessengerMode.DONT_REQUIRE_LISTENER);

		// Effects, text and sound come first because they read the entity's position before it is
		// destroyed.
		Destroy(this.entity.gameObject);
	}
	
	public bool TriggerRestart ()
	{
		return false;
	}
	
	//  Utility functions*********************************
	private void SoundEffectDeath ()
	{
		Hashtable audioParms = new Hashtable();
		foreach (AudioClip clip in Assets.a.audioAvatarDeath)
		{
			// One hashtable is reused for all clips, so each clip plays at the entity's position.
			audioParms["position"] = this.entity.transform.position;
			Effect.SoundEffect(clip, audioParms);
		}
	}

	public void VisualEffectDeath ()
	{
		this.DeathTrailEffect();
		Effect.DetachTrailRenderer(this.entity.transform, false);
		Instantiate(Assets.a.pfxDeath, this.transform.position, Assets.a.pfxDeath.rotation);
	}	
	private void DeathTrailEffect ()
	{ 
		TrailRenderer tr = this.GetComponentInChildren<TrailRenderer>();
	}
	//***************************************************
}
