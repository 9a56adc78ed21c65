using UnityEngine;

/// <summary>
/// Trigger box matching the border; an object whose rigidbody is found on exit is moved to the
/// opposite edge.
/// </summary>
public class BorderWrap : MonoBehaviour {
	private Border border;
	private BoxCollider boxCollider;
	
	public void Setup ( Border newBorder ) {
		border = newBorder;
		
		// Setup Collider
		boxCollider = GetComponent<BoxCollider>();
		boxCollider.isTrigger = true;
	}
	
	// Update the BoxCollider (Usually to match the Border's center and size)
	public void UpdateWrap ( Vector3 newCenter, Vector3 newSize ) {
		boxCollider.center = newCenter;
		boxCollider.size = newSize;
	}
	
	// Teleport rigidbodies in/out of border on exit
	void OnTriggerExit ( Collider other ) {
		// Get Base rigidbody from parents of whatever
		// Need so that Trail/star Renderers used on an external rigidbody are taken care off. Also reduces the amount of unfound rigidbodies (lasers)
		Rigidbody otherRi = null;
		Transform otherTransform = other.transform;
		// Walks up at most five levels from the hit collider, stopping at the root. When a Rigidbody
		// is found, otherTransform is the transform holding it, and that is what gets moved.
		for (int i = 0; i < 5 && otherTransform != null; i += 1) {
			if (otherTransform.rigidbody != null) {
				otherRi = otherTransform.rigidbody;
				break;
			} else {
				otherTransform = otherTransform.parent;
			}
		}
		
		// If a Rigidbody was found
		if (otherRi != null) {
			// make trail fade out before going to edge
			Effect.DetachTrailRenderer (otherTransform, true);
			
			// Setup Max/Mins
			float max_x = transform.position.x + border.center.x + border.size.x / 2.0f;
			// Example: position 0, center 0, size.x 100 gives min_x -50 and max_x 50. An object
			// exiting at x 50.4 lands at x -50.
			float min_x = transform.position.x + border.center.x - border.size.x / 2.0f;
			float max_y = transform.position.y + border.center.y + border.size.y / 2.0f;
			float min_y = transform.position.y + border.center.y - border.size.y / 2.0f;
			
			// Adjust Rigidbody position
			
			// X axis
			if (otherTransform.position.x >= max_x) { // If other.x is outside right border
				// The object is placed exactly on the opposite edge. An axis where it is still
				// strictly inside is left alone, and a corner exit wraps both axes.
				Vector3 ps = otherTransform.position;
				ps.x = min_x;
				otherTransform.position = ps;
			} else if (otherTransform.position.x <= min_x) { // If other.x is outside left border
				Vector3 ps = otherTransform.position;
				ps.x = max_x;
				otherTransform.position = ps;
			}
			
			// Y axis
			if (otherTransform.position.y >= max_y) { // If other.y is outside top border
				Vector3 ps = otherTransform.position;
				ps.y = min_y;
				otherTransform.position = ps;
			} else if (otherTransform.position.y <= min_y) { // If other.y is outside bottom border
				Vector3 ps = otherTransform.position;
				ps.y = max_y;
				otherTransform.position = ps;
			}

		}
	}
}
