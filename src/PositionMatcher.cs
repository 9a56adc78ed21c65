/*
 * Each frame copies target's world position onto this object, leaving its rotation unchanged.
 */
using UnityEngine;

public class PositionMatcher : MonoBehaviour
{
	public Transform target;

	private void Update()
	{
		transform.position = target.position;
	}
}
