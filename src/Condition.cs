/*
 * Static tests that transition conditions use on Unity physics contacts and geometry. Tag and flag
 * checks read the rigidbody behind a collision or a trigger collider, and flags come from that
 * body's EntityController vars. LineOfSight combines a view-cone angle, an optional range and an
 * occlusion raycast.
 */
using UnityEngine;

public static class Condition {
	public static bool CollidedWithTag (Collision collision, string inTag) {
		if (collision.rigidbody != null && collision.rigidbody.tag == inTag) return true;
		return false;
	}

	/// <summary>
	/// True only when the body has an EntityController that holds the var and the var is true. The
	/// var must hold a bool, or the cast throws.
	/// </summary>
	public static bool CollidedWithFlag (Collision collision, string inFlag) {
		if (collision.rigidbody != null) {
			EntityController entityController = collision.rigidbody.GetComponent<EntityController> ();
			if(entityController != null && entityController.ContainsVar(inFlag)) {
				bool flag = (bool)entityController.GetVar(inFlag);
				if(flag) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A missing var also counts here: a controller without the var gives true. No rigidbody, or no
	/// controller, gives false.
	/// </summary>
	public static bool CollidedWithNotFlag (Collision collision, string inFlag) {
		if (collision.rigidbody != null) {
			EntityController entityController = collision.rigidbody.GetComponent<EntityController> ();
			if(entityController != null) {
				if(!entityController.ContainsVar(inFlag)) return true;
				
				bool flag = (bool)entityController.GetVar(inFlag);
				if(!flag) return true;
			}
		}
		return false;
	}
	
	public static bool TriggeredByTag (Collider other, string inTag) {
		if (other.attachedRigidbody != null && other.attachedRigidbody.tag == inTag) return true;
		return false;
	}

	public static bool TriggeredByFlag (Collider other, string inFlag) {
		if (other.attachedRigidbody != null) {
			EntityController entityController = other.attachedRigidbody.GetComponent<EntityController> ();
			if(entityController != null && entityController.ContainsVar(inFlag)) {
				bool flag = (bool)entityController.GetVar(inFlag);
				if(flag) return true;
			}
		}
		return false;
	}
	
	public static bool LineOfSight (Transform fromObj, Transform toObj, float angleOfVision, float rangeOfVision, LayerMask layerMask) {
		
		float angle = Mathr.AngleDifference(fromObj.up, toObj.position - fromObj.position, Vector3.forward);
		
		RaycastHit hit = RaycastFromTo(fromObj.position, toObj.position, layerMask);
		
		float dist = (toObj.position-fromObj.position).magnitude;
		
		// The angle must lie strictly inside half the cone on each side; with angleOfVision 90,
		// -44.9 passes but 45 fails. A rangeOfVision of 0 means no range limit. The ray passes if
		// it hit nothing, or if its first hit belongs to toObj's rigidbody.
		if(angle < angleOfVision/2 && angle > -angleOfVision/2 &&
		   (rangeOfVision == 0 || dist <= rangeOfVision) &&
		   (hit.collider == null || (hit.rigidbody != null && hit.rigidbody.transform == toObj))) {
			
			return true;
		}
		else return false;
	}
	
	/// <summary>
	/// The ray stops at the target's distance, so colliders beyond the target are ignored. With no
	/// hit, the returned struct keeps a null collider.
	/// </summary>
	private static RaycastHit RaycastFromTo(Vector3 fromPos, Vector3 toPos, LayerMask layerMask) {
		RaycastHit hit = new RaycastHit();
		Ray ray = new Ray(fromPos, toPos - fromPos);
		float dist = (toPos-fromPos).magnitude;
		Physics.Raycast(ray, out hit, dist, layerMask);
		return hit;
	}
}
