/*
 * Holds the pre-game and post-game states, a seeker prefab and the in-game text object.
 */
using UnityEngine;

public class ScoreGame_GameControllerInGame : MonoBehaviour {
	public MonoBehaviour statePreGame;
	public MonoBehaviour statePostGame;
	
	public EntityController prefabSeeker;
	public GameObject textInGame;
}
