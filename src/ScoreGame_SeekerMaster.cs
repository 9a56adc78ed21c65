/*
 * Stores an entity reference plus collision particle and collision sound references.
 */
using UnityEngine;

public class ScoreGame_SeekerMaster : MonoBehaviour {

	EntityController entity;
	public Transform collisionParticles;
	public SoundEffectCollision collisionSound;
}
