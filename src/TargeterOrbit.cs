/*
 * Seeks the target, then turns the seek direction 90 degrees about z (-90 clockwise, +90
 * otherwise) so the entity moves around the target instead of straight at it.
 */
using UnityEngine;

public class TargeterOrbit : TargeterSeek
{
	private Transform orbitReference = null;
	public bool orbitClockwise = true;

	#region Targeter Implementation

	public override void OnEntry()
	{
		if(Application.isPlaying && orbitReference == null)
		{
			// The helper transform exists only in play mode, and Process uses it, so OnEntry must
			// run first.
			orbitReference = new GameObject("orbitReference").transform;
			orbitReference.parent = transform;
		}
	}

	public override void Process()
	{
		Transform target = targetHelper.GetValue() as Transform;

		if(target != null)
		{
			Seek(target);

			Vector3 rotation = Vector3.zero;

			if(orbitClockwise)
			{
				rotation.z = -90.0f;
			}
			if(!orbitClockwise)
			{
				rotation.z = 90.0f;
			}
			// Pointing the helper's up along the direction and then rotating it yields the tangent
			// direction.
			orbitReference.up = goal.DirectionVector;
			orbitReference.Rotate(rotation);
			goal.DirectionVector = orbitReference.up;
			goal.orientationVector = orbitReference.up;
		}
	}
	#endregion
}
