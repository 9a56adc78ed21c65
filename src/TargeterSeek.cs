/*
 * Sets a goal toward either a Transform or a fixed Vector3, each read from a helper, with
 * direction and orientation outputs that can be reversed and weight falloff by distance.
 */
using UnityEngine;

public class TargeterSeek : Targeter
{
	public enum TargetType
	{
		Transform,
		Vector3
	}
	public TargetType targetType = TargetType.Transform;

	#region Helpers

	[SerializeField]
	[HideInInspector]
	public TransformHelper targetHelper = new TransformHelper();

	public Vector3Helper destinationHelper = new Vector3Helper();

	#endregion

	protected override void SetupHelpers()
	{
		targetHelper.Setup(behaviour.entity, this, "Target");
		destinationHelper.Setup(behaviour.entity, this, "Destination");
	}

	#region Targeter Implementation

	public override void Process()
	{
		if(targetType == TargetType.Transform)
		{
			Transform target = targetHelper.GetValue() as Transform;

			if(target != null)
			{
				Seek(target);
			}
		}
		else if(targetType == TargetType.Vector3)
		{
			// The Vector3 branch has no null check, so it always produces a goal.
			Vector3 position = (Vector3)destinationHelper.GetValue();

			Seek(position);
		}
	}

	protected override float CalculateWeight()
	{
		if(targetType == TargetType.Transform)
		{
			return WeightFalloff((Transform)targetHelper.GetValue());
		}
		else if(targetType == TargetType.Vector3)
		{
			return WeightFalloff((Vector3)destinationHelper.GetValue());
		}
		// Any other target type gives weight 0.
		return 0.0f;
	}

	#endregion

	#region Seek

	protected void Seek(Transform target)
	{
		if(target != null)
		{
			Seek(target.position);
		}
	}

	protected void Seek(Vector3 position)
	{
		//Position goal.
		goal.position = position;
		// With 2D movement locked, z is flattened so the direction stays in the entity's plane.
		if(behaviour.entity.lockMovement2D)
		{
			goal.position.z = behaviour.entity.transform.position.z;
		}
		// The direction is the raw offset, so its length equals the distance to the target.
		goal.DirectionVector = goal.position - behaviour.entity.transform.position;

		//Outputs towards position.
		if(outputOrientationVector != OutputType.None)
		{
			// The orientation is copied before the direction is reversed, so only its own Reversed
			// setting flips it.
			goal.orientationVector = goal.DirectionVector;
		}

		if(outputDirection == OutputType.Reversed)
		{
			goal.DirectionVector = -goal.DirectionVector;
		}
		if(outputOrientationVector == OutputType.Reversed)
		{
			goal.orientationVector = -goal.orientationVector;
		}

		// Position is used only if outputPosition is on, and velocity is always cleared.
		goal.usePosition = outputPosition;
		if(outputDirection != OutputType.None)
		{
			goal.useDirectionVector = true;
		}
		goal.useVelocity = false;
		if(outputOrientationVector != OutputType.None)
		{
			goal.useOrientationVector = true;
		}
	}

	#endregion

	public override void OnEntry()
	{
		// Helpers are set up again on each entry.
		SetupHelpersBase();
	}

	public override void OnDebugGUI()
	{
		GUILayout.Label(targeterName + ".weight:" + weight);
	}
}
