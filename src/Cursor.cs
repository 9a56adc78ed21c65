using UnityEngine;

public class Cursor : MonoBehaviour {
	public float zPosition = 0;

	void Update () {
		// Mouse Position -> World Position
		Vector3 mp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		// Set Z, then move the GameObject to the Mouse World Position
		mp.z = zPosition;
		// Input.mousePosition has z 0, so the conversion uses zero depth from the camera; the
		// resulting z is replaced by zPosition.
		transform.position = mp;
	}
}
