/*
 * Drives an enemy that draws a laser beam toward its first non-zero movement goal and plays sound,
 * glow and particle effects on collisions, while a state machine follows the match phases. Start
 * builds a root state with preGame, inGame and a postGame graph, and each entry swaps in a
 * MoveBehaviour assigned in the inspector. In game, Weight rescales the fleeAlly targeter every
 * tick by the player's distance. After the game the enemy alternates between seeking and fleeing a
 * partner by setting the seekAlly and fleeAlly targeter weights to one or zero.
 */
using UnityEngine;
using System;
using System.Collections;

public class ScoreGame_BeamEnemy : StateMachine
{
	/// <summary>
	/// Weight gives zero weight to distances below the inner radius and full WeightBase beyond the
	/// outer radius, and the gizmos draw both radii around the entity.
	/// </summary>
	private const float	innerWeightRadius 	= 4.5f;
	private const float	outerWeightRadius 	= 9.0f;

	/// <summary>
	/// TriggerFledFromPartner switches back to seeking only once the partner is farther away than
	/// this.
	/// </summary>
	private const float	fleeDistance 		 = 14.0f;

	public MoveBehaviour		movePreGame;
	public MoveBehaviour		moveInGame;
	public MoveBehaviour		movePostGame;

	public Transform 			collisionParticles;
	public Transform 			collisionGlow;

	public AudioClip 			collisionSound;
    public AnimationCurve      	collisionSoundPanLevelCurve;

	private Targeter			targeterSeek;
	private Targeter			targeterFlee;
	private LineRenderer 		laser;
	private AmbientAudio 		ambientAudio;

	private EntityController	player;


	/// <summary>
	/// Maps the fraction of the way through the band between the two radii, from 0 to 1, to a
	/// weight fraction from 0 to 1 with eased ends.
	/// </summary>
	private AnimationCurve		weightCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

	// Use this for initialization
	void Start()
	{
		AddRootState("BeamEnemy", null, null, ActionBeamEnemyActive);

		State inPreGame		= rootState.AddState("preGame", ActionPreGameEntry, null, null);
		State inInGame 		= rootState.AddState("inGame", ActionInGameEntry, null, ActionInGameActive);
		// postGame is a graph rather than a plain state so that it can hold the seek and flee
		// sub-states, and its entry fetches the targeters those sub-states write to.
		StateGraph inPostGame= rootState.AddStateGraph("postGame", ActionPostGameEntry, ActionPostGameExit, ActionPostGameActive);
		rootState.initialState 	= inPreGame;

		State stateSeek 	= inPostGame.AddState("seekPartner", ActionSeekPartnerEntry, null, null);
		State stateFlee 	= inPostGame.AddState("fleePartner", ActionFleePartnerEntry, null, null);
		inPostGame.initialState = stateSeek;

// Add the transitions
		inPreGame.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerInGame), null, inInGame);
		inInGame 		.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerPreGame), null, inPreGame);
		inInGame 		.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerPostGame), null, inPostGame);
		inPostGame		.AddTransition(new Trigger(ScoreGame_MatchGameState.TriggerPreGame), null, inPreGame);
		// Seek and flee alternate: touching an Enemy-tagged object starts fleeing, and getting
		// beyond fleeDistance from the partner starts seeking again.
		stateSeek		.AddTransition(new Trigger(TriggerCollidedWithPartner), null, stateFlee);
		stateFlee		.AddTransition(new Trigger(TriggerFledFromPartner), null, stateSeek);

// Get references
		player		= EntityController.FindWithTag("Player");
		// Throws if the entity has no component named "laser" or it carries no LineRenderer.
		laser 		= entity
						.GetEntityComponentByName("laser")
						.GetComponent<LineRenderer>();
		laser.useWorldSpace = true;
		ambientAudio= entity.GetEntityComponent<AmbientAudio>() as AmbientAudio;
	}

	void OnDrawGizmosSelected()
	{
		// The weight radii are drawn around entity, which may be unset, while the flee radius is
		// drawn around this object's own transform.
		if (entity != null)
		{
			Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.2f);
			Gizmos.DrawWireSphere(entity.transform.position, innerWeightRadius);
			Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.1f);
			Gizmos.DrawWireSphere(entity.transform.position, outerWeightRadius);
		}
		Gizmos.color = new Color( 0.0f, 0.0f, 0.1f, 0.1f );
		Gizmos.DrawWireSphere(this.transform.position, fleeDistance);
	}

	void OnDeath()
	{
		// Death bursts use a random force between 10 and 30 instead of a collision impulse.
		DeathParticles(this.transform.position, UnityEngine.Random.Range(10.0f, 30.0f));
	}


	public void ActionBeamEnemyActive()
	{
		// A collision entering this tick triggers sound, glow and particles; without one, only the
		// laser is updated.
		Collision collision = CollisionEnterAny();
		if (collision != null)
		{
			CollisionSound(collision);
			CollisionGlow(collision);
			CollisionParticles(collision);
		}

		laser.SetPosition(0, entity.transform.position);
		Vector3		targetPos = Vector3.zero;
		// The beam aims at the first goal whose position is not exactly the zero vector; if no
		// goal qualifies, targetPos stays at the world origin.
		foreach (Goal goal in entity.MoveBehaviour.goals)
		{
			if (goal.position != Vector3.zero)
			{
				targetPos = goal.position;
				break;
			}
		}
		Vector3		direction = targetPos - entity.transform.position;
		// Subtracting half the offset puts the end point midway between the entity and the target:
		// an entity at (2,0,0) and a goal at (6,0,0) give a direction of (4,0,0) and an end point
		// at (4,0,0).
		targetPos -= direction * 0.5f;
		laser.SetPosition(1, targetPos);
	}


	/***** Pre GAME State *****/
	public void ActionPreGameEntry()
	{
		entity.MoveBehaviour= movePreGame;
		entity.Propulsion 	= movePreGame.GetComponent<Propulsion>();

		// Clearing both velocities stops any motion carried over from the previous game before the
		// pre-game behaviour takes over.
		entity.rigidbody.velocity 			= Vector3.zero;
		entity.rigidbody.angularVelocity	= Vector3.zero;
		
		ambientAudio.TurnOff();
	}


	/***** In GAME State *****/
	public void ActionInGameEntry()
	{
		entity.MoveBehaviour= moveInGame;
		entity.Propulsion 	= moveInGame.GetComponent<Propulsion>();

		ambientAudio.TurnOn();
	}

	public void ActionInGameActive()
	{
		// The targeter is looked up on whichever MoveBehaviour is current, which the inGame entry
		// has set to moveInGame; the player is searched for again each tick while missing.
		Targeter targeterFleeAlly = Targeter.GetTargeter(entity.MoveBehaviour.gameObject, "fleeAlly");

		if (player == null)
		{
			player = EntityController.FindWithTag("Player");
		}

		if (player != null)
			targeterFleeAlly.weight = Weight(player.transform.position, targeterFleeAlly);
	}




	/***** POST GAME State *****/
	public void ActionPostGameEntry()
	{
		entity.MoveBehaviour= movePostGame;
		// These stay unset until postGame has been entered, and the seek and flee entries below
		// write to them.
		targeterSeek 	= Targeter.GetTargeter(entity.MoveBehaviour.gameObject, "seekAlly");
		targeterFlee 	= Targeter.GetTargeter(entity.MoveBehaviour.gameObject, "fleeAlly");
	}

	void ActionPostGameExit()
	{
	}

	void ActionPostGameActive()
	{

	}


	public void ActionSeekPartnerEntry()
	{
	// Set the targets
		targeterSeek.weight			=    1.0f;
		targeterFlee.weight			=    0.0f;
	}


	public void ActionFleePartnerEntry()
	{
	// Set the targets
		targeterSeek.weight		=    0.0f;
		targeterFlee.weight		=    1.0f;
	}


	public bool TriggerCollidedWithPartner()
	{
		if (CollidedWithTag("Enemy") != null)
			return true;
		return false;
	}

	public bool TriggerFledFromPartner()
	{
	// Get the distance from the chaser
		Transform partner	= (Transform)entity.GetVar("partner");
		// The partner Transform is read from the entity's shared variables under the name partner;
		// nothing in this class sets it.
		Vector3 distance 	= partner.position - entity.transform.position;
		float magnitude		= distance.magnitude;

		if (magnitude > fleeDistance)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// Returns targeter.WeightBase scaled by the distance from the entity to target: zero inside
	/// innerWeightRadius, full outside outerWeightRadius, and eased in between.
	/// </summary>
	protected float Weight(Vector3 target, Targeter targeter)
	{
	// Get the target target
		Vector3 direction 	= target - entity.transform.position;
		float magnitude 	= direction.magnitude;
		float weight 		= targeter.WeightBase;

		if (magnitude > outerWeightRadius)
		{
			weight = targeter.WeightBase;
		}
		else if (magnitude < innerWeightRadius)
		{
			weight = 0;
		}
		else
		{
			// With these constants the band width equals innerWeightRadius (9 - 4.5 = 4.5), so
			// dividing by it maps the band to 0..1; at 6.75 units, (6.75 - 4.5) / 4.5 = 0.5, the
			// ease curve gives 0.5, and the weight is half of WeightBase.
			magnitude 		-= innerWeightRadius;
			magnitude 		/= innerWeightRadius;
			weight 			 = targeter.WeightBase * weightCurve.Evaluate(magnitude);
		}

		return weight;
	}


	public void CollisionEffects(Collision collision)
	{
		CollisionParticles(collision);
		CollisionSound(collision);
	}


	protected void CollisionSound(Collision collision)
	{
		Hashtable effectParams = new Hashtable();
		effectParams.Add("volume",				0.5f);
		effectParams.Add("pitch",				2.27f);
		effectParams.Add("pitchMutate",			0.2f);
		effectParams.Add("panLevelFade",		0.0f);
		effectParams.Add("panLevelCurve",		collisionSoundPanLevelCurve);

		// With a null collision, only the fixed volume, pitch and pan settings are sent to
		// Effect.SoundEffect.
		if (collision != null)
		{
		// These add extra force to the sound based on collision forces
			effectParams.Add("collision",				collision);
			effectParams.Add("thisRigidbody",			entity.rigidbody);
			effectParams.Add("collisionStandardForce",	20.0f);
			effectParams.Add("collisionVolume",			true);
		}

		Effect.SoundEffect(collisionSound, effectParams);
	}

	/// <summary>
	/// Uses the collision clip with the same pitch and pan settings but half the collision volume
	/// and no collision data, so its loudness is fixed.
	/// </summary>
	protected void DeathSound()
	{
		Hashtable effectParams = new Hashtable();
		effectParams.Add("volume",				0.25f);
		effectParams.Add("pitch",				2.27f);
		effectParams.Add("pitchMutate",			0.2f);
		effectParams.Add("panLevelFade",		0.0f);
		effectParams.Add("panLevelCurve",		collisionSoundPanLevelCurve);

		Effect.SoundEffect(collisionSound, effectParams);
	}


	/// <summary>
	/// CollisionParticles and CollisionGlow pass identical settings and differ only in the emitter
	/// Transform, so a change meant for both must be made in both.
	/// </summary>
	protected void CollisionParticles(Collision collision)
	{
		float		minimumEmitCollisionForce						= 00.0f;
		float		forceToEmitAtOneTimeSecond 						= 20.0f;

		float		timeParticlesLengthenedPerFinishedNoEmission 	= 00.2f;

		bool		changeParticleSizeBasedOnEmit 		= false;
		bool		changeParticleLengthBasedOnEmit		= false;

		bool		transformPosition					= true;

		bool		continuousEmissionsOverrideOld		= true;
		bool		additiveEmission					= true;

		bool		addVelocityFromCollision 			= true;

		bool		changeTargetLinearVelocityLimit		= false;
		bool		useOneTimeExplosionEmit				= true;

		Effect.CollisionParticles(collision,
									entity.rigidbody,
									collisionParticles,
									minimumEmitCollisionForce,
									forceToEmitAtOneTimeSecond,
									timeParticlesLengthenedPerFinishedNoEmission,
									changeParticleSizeBasedOnEmit,
									changeParticleLengthBasedOnEmit,
									transformPosition,
									continuousEmissionsOverrideOld,
									additiveEmission,
									addVelocityFromCollision,
									changeTargetLinearVelocityLimit,
									useOneTimeExplosionEmit);
	}
	
	/// <summary>
	/// Uses the same settings as the collision emitters, but emits at a given point with a given
	/// force instead of reading both from a Collision and a rigidbody.
	/// </summary>
	protected void DeathParticles(Vector3 point,
									 float force)
	{
		float		minimumEmitCollisionForce						= 00.0f;
		float		forceToEmitAtOneTimeSecond 						= 20.0f;

		float		timeParticlesLengthenedPerFinishedNoEmission 	= 00.2f;

		bool		changeParticleSizeBasedOnEmit 		= false;
		bool		changeParticleLengthBasedOnEmit		= false;

		bool		transformPosition					= true;

		bool		continuousEmissionsOverrideOld		= true;
		bool		additiveEmission					= true;

		bool		addVelocityFromCollision 			= true;

		bool		changeTargetLinearVelocityLimit		= false;
		bool		useOneTimeExplosionEmit				= true;

		Effect.CollisionParticles(point, force,
									collisionParticles,
									minimumEmitCollisionForce,
									forceToEmitAtOneTimeSecond,
									timeParticlesLengthenedPerFinishedNoEmission,
									changeParticleSizeBasedOnEmit,
									changeParticleLengthBasedOnEmit,
									transformPosition,
									continuousEmissionsOverrideOld,
									additiveEmission,
									addVelocityFromCollision,
									changeTargetLinearVelocityLimit,
									useOneTimeExplosionEmit);
	}

	protected void CollisionGlow(Collision collision)
	{
		float		minimumEmitCollisionForce						= 00.0f;
		float		forceToEmitAtOneTimeSecond 						= 20.0f;

		float		timeParticlesLengthenedPerFinishedNoEmission 	= 00.2f;

		bool		changeParticleSizeBasedOnEmit 		= false;
		bool		changeParticleLengthBasedOnEmit		= false;

		bool		transformPosition					= true;

		bool		continuousEmissionsOverrideOld		= true;
		bool		additiveEmission					= true;

		bool		addVelocityFromCollision 			= true;

		bool		changeTargetLinearVelocityLimit		= false;
		bool		useOneTimeExplosionEmit				= true;

		Effect.CollisionParticles(collision,
									entity.rigidbody,
									collisionGlow,
									minimumEmitCollisionForce,
									forceToEmitAtOneTimeSecond,
									timeParticlesLengthenedPerFinishedNoEmission,
									changeParticleSizeBasedOnEmit,
									changeParticleLengthBasedOnEmit,
									transformPosition,
									continuousEmissionsOverrideOld,
									additiveEmission,
									addVelocityFromCollision,
									changeTargetLinearVelocityLimit,
									useOneTimeExplosionEmit);
	}
}
