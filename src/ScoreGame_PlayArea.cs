/*
 * When a rigidbody on the "Ignore Border" layer enters this trigger, it is moved to the "Ignore
 * Raycast" layer. This goes through EntityController.ChangeLayerTo when the body has one, and
 * otherwise sets the layer directly.
 */
using UnityEngine;

public class ScoreGame_PlayArea : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		
		int ignoreBorder = LayerMask.NameToLayer("Ignore Border");
		int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
		
		if (other.attachedRigidbody != null &&
			other.attachedRigidbody.gameObject.layer == ignoreBorder) {
			EntityController entity = other.attachedRigidbody.gameObject.GetComponent<EntityController>();
			if (entity != null) {
				entity.ChangeLayerTo(ignoreRaycast);
			} else {
				other.attachedRigidbody.gameObject.layer = ignoreRaycast;
			}
		}
	}
}
