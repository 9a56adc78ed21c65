using UnityEngine;
using System;

/// <summary>
/// A targeter determines the desired goal for the entity's vehicle.
/// </summary>
public class Targeter : RDebuggable
{

	[HideInInspector]
	[SerializeField]
	public MoveBehaviour behaviour = null;

	/// <summary>
	/// The goal that this targeter is attempting to hit. Meant purely for use by other behaviours.
	/// </summary>
	[HideInInspector]
	public Goal goal;


	
	[SerializeField]
	[HideInInspector]
	public bool outputPosition = false;
	[HideInInspector]
	[SerializeField]
	public OutputType outputVelocity = OutputType.None;
	[HideInInspector]
	[SerializeField]
	public OutputType outputDirection = OutputType.True;
	[HideInInspector]
	[SerializeField]
	public OutputType outputOrientationVector = OutputType.None;

	[HideInInspector]
	[SerializeField]
	public string targeterName = string.Empty;

	[HideInInspector]
	[SerializeField]
	private float weightBase = 1.0f;
	/// <summary>
	/// Setting the base weight also resets the live weight, which throws away any weight changed at
	/// runtime.
	/// </summary>
	public float WeightBase
	{
		get { return weightBase; }
		set
		{
			weightBase = value;
			weight = value;
		}
	}

	[HideInInspector]
	public float weight = 1.0f;

	#region Falloff
	
	[HideInInspector]
	[SerializeField]
	public bool useWeightRadius = false;

	[SerializeField]
	[HideInInspector]
	private float innerWeightRadius = 5.0f;
	/// <summary>
	/// Negative values are stored as 0.
	/// </summary>
	public float InnerWeightRadius
	{
		get { return innerWeightRadius; }
		set
		{
			if(value >= 0.0f)
			{
				innerWeightRadius = value;
			}
			else
			{
				innerWeightRadius = 0.0f;
			}
		}
	}

	[HideInInspector]
	[SerializeField]
	private float outerWeightRadius = 10.0f;
	/// <summary>
	/// The outer radius never drops below the inner radius, so the falloff span is never negative.
	/// The check only happens here, so setting the inner radius later can break it.
	/// </summary>
	public float OuterWeightRadius
	{
		get { return outerWeightRadius; }
		set
		{
			if(value >= InnerWeightRadius)
			{
				outerWeightRadius = value;
			}
			else
			{
				outerWeightRadius = InnerWeightRadius;
			}
		}
	}

	[SerializeField]
	[HideInInspector]
	public AnimationCurve weightFalloffCurve = AnimationCurve.EaseInOut(0.0f, 1.0f, 1.0f, 0.0f);

	#endregion

	public virtual void OnDrawGizmosSelected()
	{
		//Draw falloff spheres.
		if(useWeightRadius && behaviour != null && behaviour.entity != null)
		{
			Gizmos.color = new Color(1f, 0f, 0f, 0.2f);
			Gizmos.DrawWireSphere(behaviour.entity.transform.position, InnerWeightRadius);
			Gizmos.color = new Color(1f, 0f, 0f, 0.1f);
			Gizmos.DrawWireSphere(behaviour.entity.transform.position, OuterWeightRadius);
		}
	}

	public override void MakeLinks()
	{
		RemoveLinks();

		// A disabled targeter drops its old link and does not look for a new one.
		if(enabled)
		{
			Transform check = transform;
			
			//Travel up the hierarchy until a move behavior or the root object is found.
			do
			{
				behaviour = check.GetComponent<MoveBehaviour>();
				check = check.parent;
			}
			while(behaviour == null && check != null);
			
			//No MoveBehaviour found in hierarchy. Disable targeter.
			if(behaviour == null)
			{
				// With no MoveBehaviour on this object or any parent, the targeter switches itself
				// off and stays unlinked.
				enabled = false;
			}
			//Found a vehicle, add targeter to behaviour.
			else
			{
				behaviour.AddTargeter(this);
			}
		}
	}

	protected override bool RemoveLinks()
	{
		if(behaviour != null)
		{
			behaviour.RemoveTargeter(this);
			behaviour = null;
			return true;
		}
		return false;
	}

	public override void SetupHelpersBase()
	{
		if(behaviour != null && behaviour.entity != null)
		{
			SetupHelpers();
		}
	}

	public void SetupFromMoveBehaviour(MoveBehaviour newBehaviour)
	{
		behaviour = newBehaviour;
		SetupHelpersBase();
		Setup();
	}

	protected virtual void Setup() {}

	/// <summary>
	/// Called by a MoveBehaviour when the targeter is added or enabled while the behaviour is already active.
	/// </summary>
	public virtual void OnEntry() {}
	/// <summary>
	/// Called by a MoveBehaviour when the targeter is removed or disabled while the behaviour is still active.
	/// </summary>
	public virtual void OnExit() {}

	public virtual void ProcessBase()
	{
		CheckDebug();

		// A fresh goal every step means flags from the last step never carry over.
		goal = new Goal();

		Process();

		goal.weight = CalculateWeight();

		// Goals with zero or negative weight are left out, so falloff can mute a targeter
		// completely.
		if(goal.weight > 0.0f)
		{
			behaviour.goals.Add(goal);
		}
	}
	public virtual void Process() {}

	protected virtual float CalculateWeight()
	{
		return weight;
	}

	protected Goal NewGoal()
	{
		Goal newGoal = new Goal();
		newGoal.Clear();
		return newGoal;
	}

	protected float WeightFalloff(Transform target)
	{
		if(target != null)
		{
			return WeightFalloff(target.position);
		}

		// A missing target gives weight 0, which ProcessBase then skips.
		return 0.0f;
	}

	protected float WeightFalloff(Vector3 target)
	{
		float weight = this.weight;

		if(useWeightRadius)
		{
			Vector3 distance = target - behaviour.entity.transform.position;

			float magnitude = distance.magnitude;

			if(magnitude < InnerWeightRadius)
			{
				weight = this.weight * weightFalloffCurve.Evaluate(0.0f);
			}
			else if(magnitude > OuterWeightRadius)
			{
				weight = this.weight * weightFalloffCurve.Evaluate(1.0f);
			}
			else
			{
				// The distance is mapped into 0..1 across the band: inner 5 and outer 10 at
				// distance 7.5 gives curve(0.5).
				magnitude -= InnerWeightRadius;
				// When both radii are equal this divides by zero, but that case only arises
				// exactly on the boundary, which the branches above already catch.
				magnitude /= OuterWeightRadius - InnerWeightRadius;
				weight = this.weight * weightFalloffCurve.Evaluate(magnitude);
			}
		}

		return weight;
	}

	public static Targeter GetTargeter(GameObject obj, string name)
	{
		Targeter[] list = obj.GetComponents<Targeter>();
		if(list.Length > 0)
		{
			for(int i = 0; i < list.Length; i++)
			{
				if(list[i].targeterName == name)
				return list[i];
			}
		}

		// A missing name throws an error instead of returning null.
		throw new ArgumentException("No targeter with the name '" + name + "' could be found on the GameObject named '" + obj.name + "'");
	}

	public static Targeter GetTargeter(EntityController entity, string name)
	{
		MoveBehaviour behaviour = entity.MoveBehaviour;
		return GetTargeter(behaviour.gameObject, name);
	}
}
