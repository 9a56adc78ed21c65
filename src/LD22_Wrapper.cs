/*
 * Wraps this object around the Player-tagged entity: once farther than 50 units, it jumps to 49
 * units on the opposite side.
 */
using UnityEngine;

public class LD22_Wrapper : MonoBehaviour {
	
	private Transform centre;
	private float range = 50f;
	
	private void Start(){
		centre = EntityController.FindWithTag("Player").transform;
	}
	
	private void Update(){
		Vector3 centreOffset = transform.position - centre.position;
		if(centreOffset.magnitude > range){
			transform.position = centre.position;
			transform.position -= centreOffset.normalized * 49f;
		}
	}
	
}
