/*
 * Pursues a moving target by seeking the point it is predicted to reach, from its rigidbody
 * velocity and a prediction time.
 */
using UnityEngine;

public class TargeterPursue : TargeterSeek
{
	#region Helpers

	[HideInInspector]
	[SerializeField]
	public bool useMaxAngle = false;


	[SerializeField]
	[HideInInspector]
	public float maxPrediction = 1.0f;
	[SerializeField]
	[HideInInspector]
	public bool useMaxPrediction = true;
	[SerializeField]
	[HideInInspector]
	public float maxAngle = 70.0f;

	#endregion

	#region Targeter Implementation

	public override void Process()
	{
		Transform target = (Transform)targetHelper.GetValue();

		Pursue(target);
	}

	#endregion

	#region Pursue

	protected void Pursue(Transform target)
	{
		// A target without a rigidbody is skipped, leaving the goal empty.
		if(target != null && target.rigidbody != null)
		{
			Vector3 predictionOffset = CalculatePredictionOffset(target);

			predictionOffset = ApplyMaxAngle(target, predictionOffset);

			Vector3 predictedPosition = target.position + predictionOffset;

			Seek(predictedPosition);
		}
	}

	public Vector3 CalculatePredictionOffset(Transform target)
	{
		Vector3 distance = target.position - behaviour.entity.transform.position;
		float magnitude = distance.magnitude;
		float speed = behaviour.entity.rigidbody.velocity.magnitude;

		float prediction;
		// && binds before ||, so maxPrediction is used when the entity is still or is too slow to
		// reach the target within maxPrediction; e.g. distance 10, speed 20 and maxPrediction 1
		// give 10/20 = 0.5 seconds.
		if(useMaxPrediction && speed <= magnitude / maxPrediction || speed == 0)
		{
			prediction = maxPrediction;
		}
		else
		{
			prediction = magnitude / speed;
		}

		// The offset is how far the target travels in that time.
		return target.rigidbody.velocity * prediction;
	}

	protected Vector3 ApplyMaxAngle(Transform target, Vector3 predictionOffset)
	{
		if(useMaxAngle)
		{
			Vector3 predictedPosition = target.position + predictionOffset;

			Vector3 directionToTarget = target.position - behaviour.entity.transform.position;
			Vector3 directionOfPredictedPosition = predictedPosition - behaviour.entity.transform.position;

			// If the predicted point lies more than maxAngle degrees off the direct line to the
			// target, the prediction is dropped and the target is seeked directly.
			float offsetAngle = Vector3.Angle(directionToTarget, directionOfPredictedPosition);
			if(offsetAngle > maxAngle)
			{
				predictionOffset = Vector3.zero;
			}
		}

		return predictionOffset;
	}

	#endregion
}
