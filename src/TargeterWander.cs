/*
 * Each Process call nudges a hidden target's z rotation by a random step, places it on the rim of
 * a circle of wanderRadius centered wanderOffset ahead, and seeks it. With rotateDirection on, a
 * separate reference transform turns toward the seek direction through AlignToVector. That
 * reference's up then sets "ahead" for the circle center instead of the entity's up, giving
 * smoother heading changes.
 */
using UnityEngine;

public class TargeterWander : TargeterSeek
{
	public float wanderOffset = 2.0f;
	public float wanderRadius = 1.0f;
	public float wanderRate = 1.0f;

	public float orientationTargetRadius = 3f;
	public float orientationSlowRadius = 20f;
	public float maxAngularSpeed = 10f;

	protected Transform wanderTarget = null;

	public bool rotateDirection = false;
	protected Transform directionReference = null;

	Vector3 directionReferenceDir = Vector3.zero;

	public void Awake()
	{
		// Helper objects are created only in play mode; rotateDirection must already be on at
		// Awake, or directionReference stays null.
		if(Application.isPlaying && wanderTarget == null)
		{
			wanderTarget = new GameObject("wanderTarget").transform;
			wanderTarget.parent = transform;
		}

		if(Application.isPlaying && rotateDirection && directionReference == null)
		{
			directionReference = new GameObject("directionReference").transform;
			directionReference.parent = transform;
		}
	}

	#region Targeter Implementation

	public override void OnExit()
	{
	}

	public override void Process()
	{
		Wander();
	}

	#endregion

	#region Wander

	protected void Wander()
	{
		if(rotateDirection)
		{
			// This restores the heading saved at the end of the previous call.
			directionReference.up = directionReferenceDir;
		}

		Vector3 rotation = wanderTarget.eulerAngles;
		// The random step is in degrees; e.g. wanderRate 1 with fixedDeltaTime 0.02 moves at most
		// 0.02 degrees per call.
		rotation.z += Random.Range(-1.0f, 1.0f) * wanderRate * Time.fixedDeltaTime;
		wanderTarget.eulerAngles = rotation;
		wanderTarget.position = WanderCircleCenter();

		// The target sits on the rim of a circle of radius wanderRadius, whose center lies
		// wanderOffset ahead.
		wanderTarget.position += wanderRadius * wanderTarget.up;

		Seek(wanderTarget);

		if(rotateDirection)
		{
			goal.angularVelocity = Steering.AlignToVector(
				true,
				directionReference,
				goal.DirectionVector,
				orientationTargetRadius,
				orientationSlowRadius,
				maxAngularSpeed);
			
			// The computed angular velocity turns only the reference transform and is then
			// cleared, so the goal itself carries no angular output.
			directionReference.Rotate(goal.angularVelocity);
			goal.angularVelocity = Vector3.zero;

			directionReferenceDir = directionReference.up;
		}
	}

	protected override float CalculateWeight()
	{
		if(useWeightRadius)
		{
			// The falloff is measured against targetHelper's transform, not wanderTarget.
			return WeightFalloff((Transform)targetHelper.GetValue());
		}

		return weight;
	}

	#endregion

	protected Vector3 WanderCircleCenter()
	{
		Vector3 wanderCircleCenter = behaviour.entity.transform.position;
		// In the editor, or without rotateDirection, the circle sits ahead along the entity's own
		// up.
		if(!rotateDirection || !Application.isPlaying)
		{
			wanderCircleCenter += behaviour.entity.transform.up * wanderOffset;
		}
		else
		{
			wanderCircleCenter += directionReference.up * wanderOffset;
		}
		return wanderCircleCenter;
	}

	public override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();

		if(behaviour != null && behaviour.entity != null)
		{
			// At runtime, gizmos draw only while this targeter's behaviour is the entity's current
			// MoveBehaviour.
			if(!Application.isPlaying || behaviour.entity.MoveBehaviour == this.behaviour)
			{
				Vector3 wanderCircleCenter = WanderCircleCenter();
				

				// Before Awake has created wanderTarget, the line goes to the circle center
				// instead.
				if(wanderTarget == null)
				{
					Gizmos.DrawLine(behaviour.entity.transform.position, wanderCircleCenter);
				}
				else
				{
					Gizmos.DrawLine(behaviour.entity.transform.position, wanderTarget.position);
				}
				
				Gizmos.color = Color.blue;
				Gizmos.DrawWireSphere(wanderCircleCenter, wanderRadius);
			}
		}
	}
}
