/*
 * Holds inspector-set references to a score-object prefab, collision particles and a collision
 * sound.
 */
using UnityEngine;

public class ScoreGame_BeamEnemyBase : MonoBehaviour {
	public EntityController prefabScoreObject;
	public Transform collisionParticles;
	public SoundEffectCollision collisionSound;
}
