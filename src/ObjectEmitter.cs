/*
 * Spawns copies of objectToEmit around this object, either every physics step while emit is set or
 * through a call to Emit. Emit picks a random count between minEmission and maxEmission, scales it
 * by the physics step length in continuous mode, and rounds it down. EmitOne then places each copy
 * in the ellipsoid around the transform, rescales it and adds to its rigidbody's velocities. With
 * autodestruct set, the emitter's GameObject is destroyed after the first Emit.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectEmitter : MonoBehaviour
{
	public GameObject objectToEmit;

	public bool emit = true;
	public bool oneShot = true;
	public bool autodestruct = true;
	public float minSize = 1.0f;
	public float maxSize = 1.0f;
	public float minEmission = 1.0f;
	public float maxEmission = 1.0f;
	public Vector3 worldVelocity = Vector3.zero;
	public Vector3 randomVelocity = Vector3.zero;
	public bool randomOrientation = true;
	public Vector3 angularVelocity = Vector3.zero;
	public Vector3 randomAngularVelocity = Vector3.zero;
	public Vector3 ellipsoid = Vector3.zero;
	public float emitterVelocityScale = 0.0f;
	private List<GameObject> emittedObjects;

	private void FixedUpdate()
	{
		if(emit)
		{
			Emit();
		}
	}

	public void Emit()
	{
		float emissionValue = Random.Range(minEmission, maxEmission);
		if(!oneShot)
		{
			// In continuous mode the min and max are rates per second, e.g. 30 at a fixedDeltaTime
			// of 0.02 gives 0.6, which rounds down to 0 copies that step.
			emissionValue *= Time.fixedDeltaTime;
		}

		Emit(Mathf.FloorToInt(emissionValue));

		if(autodestruct)
		{
			Destroy(gameObject);
		}
	}

	private void Emit(int emission)
	{
		for(int i = 0; i < emission; i++)
		{
			EmitOne();
		}
	}

	private void EmitOne()
	{
		// Each axis of a point in the unit sphere is scaled by ellipsoid, so ellipsoid holds the
		// semi-axes; a zero ellipsoid spawns every copy at transform.position.
		Vector3 pos = Random.insideUnitSphere;
		
		pos.x *= ellipsoid.x;
		pos.y *= ellipsoid.y;
		pos.z *= ellipsoid.z;

		pos += transform.position;
		GameObject obj = Effect.InstantiateObject(objectToEmit, pos, randomOrientation);
		
		float rndSize = Random.Range(minSize, maxSize);
		// The random size multiplies the scale the new object already has; it does not replace it.
		Vector3 scale = obj.transform.localScale * rndSize;
		obj.transform.localScale = scale;

		if(obj.rigidbody != null)
		{
			obj.rigidbody.velocity += worldVelocity;
			Vector3 rndVel = Random.insideUnitSphere;
			rndVel.x *= randomVelocity.x;
			rndVel.y *= randomVelocity.y;
			rndVel.z *= randomVelocity.z;
			obj.rigidbody.velocity += rndVel;

			obj.rigidbody.angularVelocity += angularVelocity;

			rndVel = Random.insideUnitSphere;
			rndVel.x *= randomAngularVelocity.x;
			rndVel.y *= randomAngularVelocity.y;
			rndVel.z *= randomAngularVelocity.z;
			obj.rigidbody.angularVelocity += rndVel;

			// Moves the copy ahead by one physics step of its new velocity.
			obj.transform.position += obj.rigidbody.velocity * Time.fixedDeltaTime;
		}
	}
}
