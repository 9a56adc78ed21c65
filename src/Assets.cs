/*
 * Keeps scene-wide references to entity prefabs, avatar death audio and a death effect, and
 * publishes the last instance to wake through the static field a.
 */
using UnityEngine;

public class Assets : MonoBehaviour {
	
	public static Assets a;
	
	public EntityController avatar;
	public EntityController beamEnemy;
	public EntityController follower;
	
	public AudioClip[] audioAvatarDeath;
	public Transform pfxDeath;
	
	void Awake() {
		a = this;
	}

	void Update () {
	}
}
