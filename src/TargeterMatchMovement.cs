/*
 * Copies the target's rigidbody velocity into velocity, direction and orientation goals, negates
 * each output marked Reversed, and weights the goal by distance falloff to the target.
 */
using UnityEngine;

public class TargeterMatchMovement : Targeter
{
	#region Helpers

	[SerializeField]
	[HideInInspector]
	public TransformHelper targetHelper = new TransformHelper();

	#endregion

	protected override void SetupHelpers()
	{
		targetHelper.Setup(behaviour.entity, this, "Target");
	}

	#region Targeter Implementation

	public override void Process()
	{
		Transform target = (Transform)targetHelper.GetValue();

		MatchMovement(target);
	}

	protected override float CalculateWeight()
	{
		// A missing target gives weight 0, and ProcessBase drops goals whose weight is not
		// positive.
		return WeightFalloff((Transform)targetHelper.GetValue());
	}

	#endregion

	#region Match Movement

	protected void MatchMovement(Transform target)
	{
		if(target != null)
		{
			goal.velocity = target.rigidbody.velocity;
			if(outputDirection != OutputType.None)
			{
				// Direction and orientation copy the velocity before it is negated, so a Reversed
				// velocity leaves them untouched.
				goal.DirectionVector = goal.velocity;
			}
			if(outputOrientationVector != OutputType.None)
			{
				goal.orientationVector = goal.velocity;
			}

			if(outputVelocity == OutputType.Reversed)
			{
				goal.velocity = -goal.velocity;
			}
			if(outputDirection == OutputType.Reversed)
			{
				goal.DirectionVector = -goal.DirectionVector;
			}
			if(outputOrientationVector == OutputType.Reversed)
			{
				goal.orientationVector = -goal.orientationVector;
			}

			// Position is cleared, and each flag is raised only for outputs that are not None.
			goal.usePosition = false;
			if(outputDirection != OutputType.None)
			{
				goal.useDirectionVector = true;
			}
			if(outputVelocity != OutputType.None)
			{
				goal.useVelocity = true;
			}
			if(outputOrientationVector != OutputType.None)
			{
				goal.useOrientationVector = true;
			}
		}
	}

	#endregion
}
