using UnityEngine;

/// <summary>
/// Stateless helpers that turn an offset into a velocity or angular velocity, capped in size and
/// slowing down near the target.
/// </summary>
public static class Steering
{
	public static Vector3 AlignToVector(
		EntityController fromEntity,
		Vector3 to,
		float targetRadius,
		float slowRadius,
		float maxAngularSpeed)
	{
		return AlignToVector(fromEntity.lockRotation2D, fromEntity.transform, to, targetRadius, slowRadius, maxAngularSpeed);
	}

	public static Vector3 AlignToVector(
		bool lockRotation2D,
		Transform fromTransform,
		Vector3 to,
		float targetRadius,
		float slowRadius,
		float maxAngularSpeed)
	{
		Vector3 selfOrientationVector = fromTransform.up;
		Vector3 targetOrientationVector = to;

		
		// Copying the z component keeps the target in the same plane as up, so the angle measures
		// only the turn about z.
		if(lockRotation2D)
		{
			targetOrientationVector.z = selfOrientationVector.z;
		}

		float totalAngle = Vector3.Angle(targetOrientationVector, selfOrientationVector);
		float direction = Mathr.LeftOrRight(
			selfOrientationVector,
			targetOrientationVector,
			fromTransform.forward);

		// Vector3.Angle is never negative, so LeftOrRight supplies the sign that sets the turning
		// direction.
		if(direction < 0.0f)
		{
			totalAngle *= -1.0f;
		}
		
        Vector3 rotation = new Vector3(0.0f, 0.0f, totalAngle);
        return Align(rotation, targetRadius, slowRadius, maxAngularSpeed);
	}

	public static Vector3 AlignToEuler(
		Vector3 from,
		Vector3 to,
		float targetRadius,
		float slowRadius,
		float maxAngularSpeed)
	{
		// Each angle turns the short way round, so 350 to 10 gives 20.
		Vector3 rotation = new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
		return Align(rotation, targetRadius, slowRadius, maxAngularSpeed);
	}

	static Vector3 Align(Vector3 rotation, float targetRadius, float slowRadius, float maxAngularSpeed)
    {
        float rotationMagnitude;
        Vector3 angular;

        // Inside targetRadius the result is zero, which leaves a dead zone where nothing turns.
        if (rotation.magnitude < targetRadius)
        {
            //Within angle target area.
            angular = Vector3.zero;
        }
        else
        {
            if(rotation.magnitude > slowRadius)
            {
                //Full speed.
                rotationMagnitude = maxAngularSpeed;
            }
            else
            {
                // The speed falls off linearly: with maxAngularSpeed 10 and slowRadius 20, an
                // angle of 5 gives 2.5.
                rotationMagnitude = maxAngularSpeed * (rotation.magnitude / slowRadius);
            }

            angular = rotation;
            angular.Normalize();
            angular *= rotationMagnitude;
        }
        
        return angular;
    }

	/// <summary>
	/// Calculates the acceleration from the origin in order to arrive at the destination.
	/// </summary>
	/// <returns>The new velocity.</returns>
	/// <param name="from">Start position.</param>
	/// <param name="to">Destination.</param>
	/// <param name="targetRadius">Target radius.</param>
	/// <param name="slowRadius">Slow radius.</param>
	/// <param name="maxSpeed">Max speed.</param>
	public static Vector3 Arrive(Vector3 from, Vector3 to, float targetRadius, float slowRadius, float maxSpeed)
    {
        Vector3 distanceVector = to - from;
        float distance = distanceVector.magnitude;
        Vector3 velocity;

        if (distance < targetRadius)
        {
            //Within radius of target
            velocity = Vector3.zero;
        }
        else
        {
            float speed;
            //outside the slow down radius, require maximum speed
            if (distance > slowRadius)
            {
                speed = maxSpeed;
            }
            //Inside the slow down radius, scale speed towards target
            else
            {
                // With maxSpeed 10 and slowRadius 5, a distance of 2 gives speed 4. Speed drops to
                // zero at the target.
                speed = maxSpeed * distance / slowRadius;
            }

            velocity = distanceVector;
            velocity.Normalize();
            velocity *= speed;
        }
        return velocity;
    }

	public static Vector3 UnlimitedSpeed(EntityController entity, Vector3 direction)
	{
		// This is a very large velocity that grows with current speed, e.g. a unit direction at
		// speed 4 gives 500. The force clamp downstream then decides the actual push.
		return direction * (1.0f + entity.rigidbody.velocity.magnitude) * 100.0f;
	}
}
