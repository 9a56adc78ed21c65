using UnityEngine;

public class BorderModMatchToScreen : MonoBehaviour {
	Border border;
	
	// Add Border (unchangable by inspector) + match screen size + scale
	void Start () {
		border = GetComponent<Border>();
		if (border == null) {
			// Border.Start runs later, so these flags are in place before it builds the wrap and
			// walls. An existing Border keeps its own settings.
			border = gameObject.AddComponent<Border>();
			border.wrapX = true;
			border.wrapY = true;
			border.drawLine = false;
			border.drawGizmo = true;
		}
		
		// If BorderModMatchToScreen is not childed to Camera and is not on a Camera
		if (this.transform.parent != Camera.main.transform && GetComponent<Camera>() == null) {
			// Parented to the main camera so the border moves with it.
			this.transform.parent = Camera.main.transform;
		}
	}
			
	void Update () {
		if ( border != null ) {
			Vector3 s = Vector3.zero;
			// Size is in pixels and reset every frame, e.g. 1920×1080 gives (1920, 1080, 50).
			s.x = Screen.width;
			s.y = Screen.height;
			s.z = 50f;
			border.size = s;
		}
	}
}
