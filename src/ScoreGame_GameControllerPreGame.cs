/*
 * Derives from the shared controller base and holds the in-game state, four entity prefabs, and
 * three position transforms for the avatar and the two beam enemies.
 */
using UnityEngine;

public class ScoreGame_GameControllerPreGame : ScoreGame_GameControllerBase {
	
	public MonoBehaviour stateInGame;

	public EntityController prefabAvatar;
	public EntityController prefabBeamEnemy;
	public EntityController prefabFollower;
	public EntityController prefabBeam;

	public Transform positionAvatar;
	public Transform positionBeamEnemy01;
	public Transform positionBeamEnemy02;
}
