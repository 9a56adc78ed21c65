/*
 * Stores an entity reference and two state components assigned in the inspector.
 */
using UnityEngine;

public class ScoreGame_BeamMaster : MonoBehaviour {
	
	EntityController entity;
	public MonoBehaviour stateInGame;
	public MonoBehaviour statePostGame;
}
