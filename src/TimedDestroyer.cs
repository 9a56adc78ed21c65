/*
 * Destroys its GameObject after a delay passed to Setup, or set from defaultValue at Start,
 * optionally detaching children first so they remain.
 */
using UnityEngine;

public class TimedDestroyer : MonoBehaviour
{
	bool detachChildren = false;
	public bool useDefaultValue = false;
	public float defaultValue;
	private void Start()
	{
		if(useDefaultValue)
		{
			Setup(defaultValue);
		}
	}

	public void Setup(float timeOut)
	{
		// This overload keeps the current detachChildren value.
		Invoke("DestroyNow", timeOut);
	}

	public void Setup(float timeOut, bool newDetachChildren)
	{
		detachChildren = newDetachChildren;
		Invoke("DestroyNow", timeOut);
	}

	private void DestroyNow()
	{
		if(detachChildren)
			transform.DetachChildren();
		Destroy(gameObject);
	}
}
