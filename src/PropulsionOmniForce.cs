/*
 * Turns a movement goal into a rigidbody force and motor angular drive settings, in three stages.
 * ProcessGoal turns position and direction-vector goals into a velocity goal, using Arrive, a
 * scaled offset, a max-speed vector or Steering.UnlimitedSpeed depending on the steering mode. It
 * then swaps the position and direction flags for useVelocity. ProcessFinalGoal reads that
 * velocity, turns it into an acceleration equal to the velocity error, and turns an orientation
 * vector into angular velocity with Steering.AlignToVector. ProcessMovement pushes the
 * acceleration into AddForce and sets the motor's angular drive. The steering, useMaxSpeed and
 * useMaxForce fields decide in several places whether speeds and forces get clamped.
 */
using UnityEngine;
using System;

public class PropulsionOmniForce : Propulsion
{
	#region Inspector Fields

	[SerializeField]
	[HideInInspector]
	public MovementSteering steering;

	[SerializeField]
	[HideInInspector]
	public bool useMaxSpeed;

	[SerializeField]
	[HideInInspector]
	public bool useMaxForce = false;

	[SerializeField]
	[HideInInspector]
	private float maxAngularForce = 1.0f;

	/// <summary>
	/// The setter writes to the motor's angular YZ drive only when the value actually changes.
	/// </summary>
	public float MaxAngularForce
	{
		get { return maxAngularForce; }
		set
		{
			if (maxAngularForce != value)
			{
				maxAngularForce = value;
				SetMotorAngularYZDriveForce(maxAngularForce);
			}
		}
	}

	public MoveBehaviour defaultMovement;

	[SerializeField]
	[HideInInspector]
	public float maxForce = 10.0f;

	[SerializeField]
	[HideInInspector]
	public float movementTargetRadius = 0.1f;

	[SerializeField]
	[HideInInspector]
	public float movementSlowRadius = 5.0f;

	[SerializeField]
	[HideInInspector]
	public float maxSpeed = 10.0f;

	[SerializeField]
	[HideInInspector]
	public float smoothMultiplier = 1.0f;

	[SerializeField]
	[HideInInspector]
	public bool smoothRotation = true;

	[SerializeField]
	[HideInInspector]
	public float orientationTargetRadius = 3f;

	[SerializeField]
	[HideInInspector]
	public float orientationSlowRadius = 20f;

	[SerializeField]
	[HideInInspector]
	public float maxAngularSpeed = 10f;

	#endregion

	public override void OnEntry()
	{
		// The serialized field can be set without going through the property, so entry applies it
		// to the motor again.
		SetMotorAngularYZDriveForce(maxAngularForce);
	}

	protected override void ProcessGoal(Goal goal)
	{
		if(goal.useAcceleration)
		{
			//Outputs acceleration.
		}
		else
		{
			//Process velocity.
			if(goal.useVelocity)
			{
				// Velocity goals are trimmed here and again in ProcessFinalGoal; TrimSpeedToMax
				// only shortens vectors longer than maxSpeed.
				goal.velocity = TrimSpeedToMax(goal.velocity);
			}
			//Process position.
			else if(goal.usePosition)
			{
				switch(steering)
				{
					case MovementSteering.Arrive :
						// Arrive returns full speed beyond movementSlowRadius, scales speed
						// linearly inside it and returns zero inside movementTargetRadius; e.g. a
						// distance of 2.5 with slow radius 5 and maxSpeed 10 gives speed 5.
						goal.velocity = Steering.Arrive(entity.transform.position, goal.position, movementTargetRadius, movementSlowRadius, maxSpeed);
						break;
					case MovementSteering.Smooth :
						// Smooth makes the velocity proportional to the remaining offset, so an
						// offset of 4 with multiplier 1 asks for speed 4, and nothing caps it
						// here.
						goal.velocity = goal.position - entity.transform.position;
						goal.velocity *= smoothMultiplier;
						break;
					default :
						goal.velocity = goal.position - entity.transform.position;
						if(useMaxSpeed)
						{
							goal.velocity.Normalize();
							goal.velocity *= maxSpeed;
						}
						else
						{
							// UnlimitedSpeed multiplies the raw offset by (1 + current speed) *
							// 100.
							goal.velocity = Steering.UnlimitedSpeed(entity, goal.velocity);
						}
						break;
				}

				// From here on, later stages see only a velocity goal.
				goal.usePosition = false;
				goal.useVelocity = true;
			}

			//Process direction vector.
			if(goal.useDirectionVector)
			{
				// The direction vector is not normalized, so its length scales the resulting
				// speed.
				if(useMaxSpeed || (entity.MoveBehaviour.HasPositionInput() && steering == MovementSteering.Arrive))
				{
					goal.velocity = goal.DirectionVector * maxSpeed;
				}
				else
				{
					goal.velocity = Steering.UnlimitedSpeed(entity, goal.DirectionVector);
				}
				goal.useDirectionVector = false;
				goal.useVelocity = true;
			}
		}

		//Process angular acceleration.
		if(goal.useAngularAcceleration)
		{
			//Outputs angular acceleration.
		}
		else
		{
			//Process angular velocity.
			if(goal.useAngularVelocity)
			{
				//Outputs angular velocity.
			}
			//Process orientation vector.
			else if(goal.useOrientationVector)
			{
				//Outputs angular velocity.
			}
			//Process orientation Euler.
			else if(goal.useOrientationEuler)
			{
				//Not included at this time.
			}
		}
	}

	protected override void ProcessFinalGoal(Goal goal)
	{
		if(goal.useAcceleration)
		{
			//Outputs acceleration.
		}
		else if(goal.useVelocity)
		{
			goal.velocity = TrimSpeedToMax(goal.velocity);

			// The velocity error becomes the acceleration; e.g. desired (5,0,0) against current
			// (2,0,0) gives (3,0,0).
			goal.acceleration = goal.velocity - entity.rigidbody.velocity;

			goal.useVelocity = false;
			goal.useAcceleration = true;
		}

		if(goal.useAngularVelocity)
		{
			//Outputs angular velocity.
		}
		else if(goal.useOrientationVector)
		{
			//Process orientation vector.
			goal.angularVelocity = Steering.AlignToVector(
				entity,
				goal.orientationVector,
				orientationTargetRadius,
				orientationSlowRadius,
				maxAngularSpeed);
			goal.useOrientationVector = false;
			goal.useAngularVelocity = true;
		}
	}

	protected override void ProcessMovement(Goal goal)
	{
		Vector3 force = goal.acceleration;

		// Only position input without direction input, Smooth steering and useMaxForce off passes
		// the acceleration through unchanged.
		if(entity.MoveBehaviour.HasPositionInput() && !entity.MoveBehaviour.HasDirectionInput() &&
			steering == MovementSteering.Smooth && !useMaxForce)
		{
			//No clamping
		}
		else
		{
			// Any nonzero acceleration is rescaled to exactly maxForce, so in this branch its
			// length sets only the direction.
			force = force.normalized * maxForce;
		}

		// At a fixed timestep of 0.02 this factor is 1.
		force *= 50 * Time.fixedDeltaTime;

		entity.rigidbody.AddForce(force);

		//Compile all angular goals.
		if(goal.useAngularVelocity)
		{
			SetMotorAngularYZDriveMode(JointDriveMode.Velocity);
			SetMotorTargetAngularVelocity(goal.angularVelocity);
		}
		else
		{
			// Without an angular velocity goal the YZ drive is set to None rather than held at a
			// target.
			SetMotorAngularYZDriveMode(JointDriveMode.None);
		}
	}

	protected Vector3 TrimSpeedToMax(Vector3 velocity)
	{
		// Clamping happens only above maxSpeed, only with useMaxSpeed or position input under
		// Arrive, and never for pure position input under Smooth.
		if(velocity.magnitude > maxSpeed)
		{
			if(useMaxSpeed || (entity.MoveBehaviour.HasPositionInput() && steering == MovementSteering.Arrive))
			{
				if(!(entity.MoveBehaviour.HasPositionInput() && !entity.MoveBehaviour.HasDirectionInput() &&
				   steering == MovementSteering.Smooth))
				{
					velocity.Normalize();
					velocity *= maxSpeed;
				}
			}
		}

		return velocity;
	}

	void OnDrawGizmosSelected()
	{
		// && binds tighter than ||, so this reads as the runtime orientation-input case or the
		// editor defaultMovement case.
		if(Application.isPlaying && entity != null && entity.MoveBehaviour != null &&
		   entity.MoveBehaviour.HasOrientationVectorInput() ||
		   !Application.isPlaying && defaultMovement != null && defaultMovement.HasOrientationVectorInput())
		{
			Vector3 rotation;
			float length = 3.0f;

			//Draw orientation target radius.
			Gizmos.color = Color.cyan;
			// Each pair of lines, length 3 from the entity, marks plus and minus a radius as
			// passed to Mathr.RotateVector3 with the entity's up and forward.
			rotation = Mathr.RotateVector3(
				entity.transform.up,
				orientationTargetRadius,
				entity.transform.forward);
			Gizmos.DrawLine(entity.transform.position, entity.transform.position + rotation * length);

			rotation = Mathr.RotateVector3(
				entity.transform.up,
				-orientationTargetRadius,
				entity.transform.forward);
			Gizmos.DrawLine(entity.transform.position, entity.transform.position + rotation * length);

			//Draw orientation slow radius
			Gizmos.color = Color.blue;
			rotation = Mathr.RotateVector3(
				entity.transform.up,
				orientationSlowRadius,
				entity.transform.forward);
			Gizmos.DrawLine(entity.transform.position, entity.transform.position + rotation * length);

			rotation = Mathr.RotateVector3(
				entity.transform.up,
				-orientationSlowRadius,
				entity.transform.forward);
			Gizmos.DrawLine(entity.transform.position, entity.transform.position + rotation * length);
		}
	}
}
