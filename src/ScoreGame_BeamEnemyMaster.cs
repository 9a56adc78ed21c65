/*
 * Defines an empty component that can be attached to a game object.
 */
using UnityEngine;

public class ScoreGame_BeamEnemyMaster : MonoBehaviour {
}
