/*
 * Stores two Targeter references and a constant flee distance of 14.
 */
using UnityEngine;

public class ScoreGame_BeamEnemyPostGame : MonoBehaviour {

	Targeter targeterSeek;
	Targeter targeterFlee;
	const float fleeDistance = 14f;
}
