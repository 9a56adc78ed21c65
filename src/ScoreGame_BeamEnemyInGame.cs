/*
 * Stores an entity reference and two constant radii, 4.5 and 9.
 */
using UnityEngine;

public class ScoreGame_BeamEnemyInGame : MonoBehaviour {

	EntityController player;
	const float innerWeightRadius = 4.5f;
	const float outerWeightRadius = 9f;
}
