/*
 * Keeps entity and game-controller references plus in-game and post-game state components.
 */
using UnityEngine;

public class ScoreGame_FollowerMaster : MonoBehaviour {
	
	EntityController entity;
	EntityController gameController;
	public MonoBehaviour stateInGame;
	public MonoBehaviour statePostGame;
}
