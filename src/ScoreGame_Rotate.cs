/*
 * Spins the object around z at rotationRate degrees per second, once per physics step.
 */
using UnityEngine;

public class ScoreGame_Rotate : MonoBehaviour {
	
	public float rotationRate;
	
	void Start () {
	}

	void FixedUpdate () {
		transform.Rotate(new Vector3(0, 0, rotationRate * Time.fixedDeltaTime));
	}
}
