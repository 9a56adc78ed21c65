/*
 * Drives the entity from input relative to its facing: the Vertical axis sets speed along the
 * entity's up, and the Horizontal axis sets angular velocity about z.
 */
using UnityEngine;

public class TargeterInputRelative : Targeter
{
	public bool allowReverse = false;
	public float maxVelocity = 100.0f;
	public float maxAngularVelocity = 180.0f;

	#region Targeter Implementation

	public override void Process()
	{
		goal.velocity = behaviour.entity.transform.up;
		goal.velocity.Normalize();
		goal.velocity *= Input.GetAxisRaw("Vertical");
		// A negative axis value points the velocity opposite to up, at an angle of 180, so without
		// allowReverse it is zeroed.
		if(!allowReverse && Vector3.Angle(behaviour.entity.transform.up, goal.velocity) != 0)
		{
			goal.velocity = Vector3.zero;
		}
		goal.velocity *= maxVelocity;

		if(goal.velocity.magnitude != 0.0f)
		{
			goal.useVelocity = true;
		}

		// The angular goal is flagged every call, even with no input, so zero input holds rotation
		// at zero.
		goal.angularVelocity.z = Input.GetAxisRaw("Horizontal");
		goal.angularVelocity *= maxAngularVelocity;
		goal.useAngularVelocity = true;
	}

	public void ProcessOld()
	{
		goal.velocity.x = Input.GetAxisRaw("Horizontal");
		goal.velocity.y = Input.GetAxisRaw("Vertical");
		goal.velocity.Normalize();
		goal.velocity *= maxVelocity;
		if(goal.velocity.magnitude > 0.0f)
		{
			goal.useVelocity = true;
		}
	}

	#endregion
}
