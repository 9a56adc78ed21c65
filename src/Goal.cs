/*
 * A serializable bundle of movement targets, each gated by a use flag, with a weight for blending.
 * Combine merges a list into one goal by weighted sums. The average-weight helpers give the mean
 * weight among goals that use velocity or angular velocity.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Goal {
	public float weight;
	public bool usePosition;
	public Vector3 position;
	public bool useDirectionVector;
	private Vector3 directionVector;
	public bool useVelocity;
	public Vector3 velocity;
	public bool useAcceleration;
	public Vector3 acceleration;
	public bool useOrientationVector;
	public Vector3 orientationVector;
	public bool useOrientationEuler;
	public float orientationEuler;
	public bool useAngularVelocity;
	public Vector3 angularVelocity;
	public bool useAngularAcceleration;
	public Vector3 angularAcceleration;

    public Goal() {
    }


	// convenience variable
	public Vector3 DirectionVector{
		get{ return directionVector; }
		// Vectors longer than 1 are normalized, so the stored magnitude never exceeds 1; for
		// example (3,4,0) becomes (0.6,0.8,0).
		set{ if(value.magnitude<=1){ directionVector = value; } else{ directionVector = value.normalized; } }
	}

	/// <summary>
	/// Resets every flag and value except weight.
	/// </summary>
	public void Clear(){
		usePosition = false;
		position = Vector3.zero;
		useDirectionVector = false;
		directionVector = Vector3.zero;
		useVelocity = false;
		velocity = Vector3.zero;
		useAcceleration = false;
		acceleration = Vector3.zero;
		useOrientationVector = false;
		orientationVector = Vector3.zero;
		useOrientationEuler = false;
		orientationEuler = 0;
		useAngularVelocity = false;
		angularVelocity = Vector3.zero;
		useAngularAcceleration = false;
		angularAcceleration = Vector3.zero;
	}

	/// <summary>
	/// Sums velocity, acceleration, orientation and angular velocity, each weighted, only from goals
	/// that use them.
	/// Other fields, position among them, stay cleared. The sums are not divided by the total
	/// weight.
	/// </summary>
	public static Goal Combine( List<Goal> goals ){
		Goal newGoal = new Goal();
		newGoal.Clear();
		foreach(Goal goal in goals){
			if(goal.useVelocity){
				newGoal.useVelocity = true;
				newGoal.velocity+=(goal.velocity*goal.weight);
			}
			if(goal.useAcceleration){
				newGoal.useAcceleration = true;
				newGoal.acceleration+=(goal.acceleration*goal.weight);
			}
			if(goal.useOrientationVector){
				newGoal.useOrientationVector = true;
				// Orientations are normalized before weighting, so only their direction counts;
				// (0,2,0) at weight 0.5 adds (0,0.5,0).
				newGoal.orientationVector+=(goal.orientationVector.normalized*goal.weight);
			}
			if(goal.useAngularVelocity){
				newGoal.useAngularVelocity = true;
				newGoal.angularVelocity+=(goal.angularVelocity*goal.weight);
			}
		}
		return newGoal;
	}

	public static float AverageVelocityWeight( List<Goal> goals ){
		float avg = 0f;
		int numUsing = 0;
		foreach(Goal goal in goals){
			if(goal.useVelocity){
				avg+=goal.weight;
				numUsing++;
			}
		}
		// Weights 1 and 3 give 2. With no goal using velocity this is 0/0, which gives NaN in
		// float division.
		float returnVal = avg/numUsing;
		return returnVal;
	}

	public static float AverageAngularVelocityWeight( List<Goal> goals ){
		float avg = 0f;
		int numUsing = 0;
		foreach(Goal goal in goals){
			if(goal.useAngularVelocity){
				avg+=goal.weight;
				numUsing++;
			}
		}
		// Works the same way as the velocity version: it averages only over goals that use angular
		// velocity, and gives NaN when there are none.
		float returnVal = avg/numUsing;
		return returnVal;
	}
}
