/*
 * Reads the raw Horizontal and Vertical axes each Process call as a world-space direction, and
 * uses that direction as the orientation goal too.
 */
using UnityEngine;

public class TargeterInputAbsolute : Targeter
{
	public bool outputZero = true;

	public float joystickSize = 30f;
	private Vector2 joystickOrigin = Vector2.zero;

	#region Targeter Implementation

	public override void Process()
	{
		Vector3 dir = Vector3.zero;

		//Absolute
		dir.x = Input.GetAxisRaw("Horizontal") * 1.1f;
		dir.y = Input.GetAxisRaw("Vertical") * 1.1f;

		goal.DirectionVector = dir;
		goal.orientationVector = goal.DirectionVector;

		// With outputZero off, a frame with no input sets no flags, so the goal contributes
		// nothing.
		if(outputZero || goal.DirectionVector.magnitude > 0.0f)
		{
			if(outputDirection != OutputType.None)
			{
				goal.useDirectionVector = true;
			}
			if(outputOrientationVector != OutputType.None)
			{
				goal.useOrientationVector = true;
			}
		}
	}

	#endregion
}
