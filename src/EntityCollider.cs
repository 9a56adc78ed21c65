/*
 * Forwards mouse-hover events on this collider up the hierarchy as EntityMouseOver, and no
 * receiver is required.
 */
using UnityEngine;

public class EntityCollider : MonoBehaviour {

	void OnMouseOver(){
		SendMessageUpwards("EntityMouseOver", SendMessageOptions.DontRequireReceiver);
	}
	
}
