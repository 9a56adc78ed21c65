/*
 * Aims the orientation goal, and optionally the direction goal, along the target's up vector so
 * the entity matches the target's facing, weighted by distance falloff.
 */
using UnityEngine;

public class TargeterMatchOrientation : Targeter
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

		MatchOrientation(target);
	}

	protected override float CalculateWeight()
	{
		// A missing target gives weight 0, and ProcessBase then drops the goal.
		return WeightFalloff((Transform)targetHelper.GetValue());
	}

	#endregion

	#region Match Orientation

	protected void MatchOrientation(Transform target)
	{
		if(target != null)
		{
			goal.orientationVector = target.up;
			if(outputDirection != OutputType.None)
			{
				goal.DirectionVector = goal.orientationVector;
			}
			
			if(outputDirection == OutputType.Reversed)
			{
				goal.DirectionVector = -goal.DirectionVector;
			}
			if(outputOrientationVector == OutputType.Reversed)
			{
				// The orientation is negated when Reversed, even if output is None; the flag stays
				// off in that case.
				goal.orientationVector = -goal.orientationVector;
			}

			goal.usePosition = false;
			// Position and velocity are cleared so only direction and orientation drive the
			// entity.
			goal.useVelocity = false;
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
