/*
 * Holds inspector-set death particles, a game-over text prefab and a list of weighted strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreGame_AvatarInGame : MonoBehaviour {

	public Transform deathParticles;
	public TextMesh prefabTextGameOver;
	public List<WeightedString> gameOverStrings;
}
