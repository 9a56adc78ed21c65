/*
 * Stores a target tag string and a target entity reference set in the inspector.
 */
using UnityEngine;

public class ScoreGame_FollowerInGame : MonoBehaviour {
	
	public string targetTag;
	public EntityController target;
}
