/*
 * Resets rotation to zero every physics step, either in world space or relative to the parent.
 */
using UnityEngine;

public class LockOrientation : MonoBehaviour {
	
	public bool configuredInWorldSpace = true;
	
	private void FixedUpdate(){
		if(configuredInWorldSpace){
			transform.eulerAngles = Vector3.zero;
		}
		else {
			transform.localEulerAngles = Vector3.zero;
		}
	}
}
