/*
 * Static random, angle and collision helpers for gameplay code. The class derives from
 * MonoBehaviour but holds no state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mathr : MonoBehaviour {
	
	public static bool RandomChance(float chance){
		if(Random.Range(0f, 1f) < chance){
			return true;
		}
		return false;
	}
	
	public static bool RandomChancePerSec(float chancePerSec){
		// Scaling by frame time makes this a chance per second. For example, 0.5 per second at
		// 0.02 s frames tests against 0.01. Values above 1 per frame always pass.
		if(Random.Range(0f, 1f) < chancePerSec * Time.deltaTime){
			return true;
		}
		return false;
	}
	
	public static Vector3 RandomPositionInCircle(){
		return RandomPositionInCircle(0f, 1f);
	}
	
	public static Vector3 RandomPositionInCircle(float minDistance, float maxDistance){
		Vector3 point;
		// Rejection sampling: it draws again until the point lies at least minDistance from the
		// origin. minDistance must not exceed maxDistance, or the loop never ends.
		do {
			point = Random.insideUnitCircle;
			point *= maxDistance;	
		}while(point.magnitude < minDistance);
		Vector3 output = new Vector3(point.x, point.y, 0);
		return output;
	}
	
	public static int WeightedChoice(List<float> weights){
		List<float> samplePoints = new List<float>();
		float samplePoint = 0;
		foreach (float aWeight in weights) {
			samplePoint += aWeight;
			samplePoints.Add(samplePoint);
		}
		// Scales one uniform draw to the weight total and returns the first index whose running
		// sum exceeds it. For example, weights 1 and 3 give sums 1 and 4, so a sample of 2.5 picks
		// index 1.
		float ourSample = Random.Range (0f, 1f) * samplePoint;
		
		for(int i = 0; i < samplePoints.Count; i++){
			if(ourSample < samplePoints[i]){
				return i;
			}
		}
		Debug.Log("WeightChoice out of range");
		return 0;
	}
	
	public static float DistBetweenPoints(Vector3 from, Vector3 to){
		from.z = 0f;
		to.z = 0f;
		Vector3 diffVector = from - to;
		float output = diffVector.magnitude;
		return output;
	}
	
	public static float AngleDifference(float angle1, float angle2){
		// Wraps the difference into -180..180. For 350 and 10 it gives (340 + 540) % 360 - 180 =
		// 160 - 180 = -20.
		return ((angle1 - angle2) % 360 + 540) % 360 - 180;
	}
	
	public static float AngleDifference(Vector3 first, Vector3 second, Vector3 up){
		float magnitude = AngleDifferenceMagnitude(first, second);
		float side = LeftOrRight(first, second, up);
		float output;
		// The sign comes from the cross product's component along up, so a zero result, as with
		// parallel vectors, counts as positive.
		if(side < 0){
			output = -magnitude;
		}
		else {
			output = magnitude;
		}
		return output;
	}
	
	public static float LeftOrRight(Vector3 fwd, Vector3 targetDir, Vector3 up){
		Vector3 crossDir = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(crossDir, up);
		return dir;
	}
	
	/// <summary>
	/// Gives degrees in 0..180; the dot product is kept within -1..1, where rounding could push it
	/// past and make Acos return NaN.
	/// </summary>
	public static float AngleDifferenceMagnitude(Vector3 first, Vector3 second){
		first.Normalize();
		second.Normalize();
		float dotTemp = Mathf.Clamp(Vector3.Dot(first, second), -1f, 1f);
		float angle = Mathf.Acos(dotTemp);
		angle *= Mathf.Rad2Deg;
		return angle;
	}
	
	public static int Repeat(int val, int min, int max){
		// Wraps val into min..max inclusive, negatives included. With min 0 and max 2, val -1
		// gives ((-1 % 3) + 3) % 3 = 2.
		return ((val-min)%(max-min+1) + (max-min+1)) % (max-min+1) + min;
	}
	
	public static float CollisionForce(Collision collision, Rigidbody thisRigidbody){
		Rigidbody otherRigidbody = collision.rigidbody;
		// Uses only the first contact's normal, multiplied by each rigidbody mass that exists.
		float dotForce = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity);
		if(thisRigidbody != null){
			dotForce *= thisRigidbody.mass;
		}
		if(otherRigidbody != null){
			dotForce *= otherRigidbody.mass;
		}
		return dotForce;
	}
	
	public static Vector3 GetCollisionPoint(Collision collision, Rigidbody thisRigidbody){
		int randomPoint = Random.Range(0, collision.contacts.Length);
		Vector3 output = collision.contacts[randomPoint].point;
		// Against a body with no rigidbody, shifts the point 0.4 units toward this body's centre.
		if(collision.rigidbody == null){
			Vector3 normal = thisRigidbody.transform.position - output;
			normal.Normalize();
			normal *= 0.4f;
			output += normal;
		}
		return output;
	}
	
	public static Vector3 RotateVector3(Vector3 vector, float angle, Vector3 axis){
		return (Quaternion.AngleAxis(angle, axis) * vector);
	}
	
	public static Rect GUIEntityArea(EntityController entity){
		Vector3 centre = Camera.main.WorldToScreenPoint(entity.transform.position);
		// Flips y because screen points start at the bottom while GUI rects start at the top.
		Rect output = new Rect(centre.x, Screen.height - centre.y, 100f, 100f);
		return output;
	}
	
}
