/*
 * Drags toMove with the mouse. A click that hits a collider in layerMask stores the hit point in
 * this transform's local space. Each frame while the button is held, a new hit point is found and
 * toMove shifts so that the stored point lands on it. Releasing the button ends the drag.
 */
using UnityEngine;

public class WorldDrag : MonoBehaviour
{
	public LayerMask layerMask;
	public Transform toMove;

	protected bool grabbed = false;
	protected Vector3 grabPoint;
	protected Vector3 pullPoint;

	private void Update()
	{
		if(grabbed)
		{
			if(CanRaycastToThis())
			{
				RaycastHit hit = RaycastToThis();
				pullPoint = hit.point;
				DragTo(pullPoint);
			}

			if(Input.GetMouseButtonUp(0))
			{
				EndDrag();
			}
		}
	}

	private void OnGUI()
	{
		if(Input.GetMouseButtonDown(0))
		{
			StartDrag();
		}
	}

	private void DragTo(Vector3 pullPoint)
	{
		// grabPoint is converted back to world space through this transform, so the drag tracks
		// the object after it has moved.
		Vector3 offset = pullPoint - transform.TransformPoint(grabPoint);
		toMove.position += offset;
	}

	private void StartDrag()
	{
		if(CanRaycastToThis())
		{
			RaycastHit hit = RaycastToThis();
			Debug.Log("Raycast hit: " + hit.transform.name);
			// The point is stored in local space so it moves with the object.
			grabPoint = transform.InverseTransformPoint(hit.point);
			grabbed = true;
		}
		else
		{
			Debug.Log("No raycast.");
		}
	}

	private void EndDrag()
	{
		grabbed = false;
		Debug.Log("End drag");
	}

	private bool CanRaycastToThis()
	{
		// This is true for a hit on any collider in layerMask, not only on this object.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, layerMask))
		{
			return true;
		}

		return false;
	}

	private RaycastHit RaycastToThis()
	{
		RaycastHit hit = new RaycastHit();

		Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layerMask);

		return hit;
	}
}
