/*
 * Adds frame time while not paused, and reports ready once that time exceeds limit, which Reset
 * draws at random between limitMin and limitMax.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
	public float time;
	public float limit;

	float limitMin;
	float limitMax;
	bool paused = false;

	// Update is called once per frame
	void Update()
	{
		if(!paused)
			time += Time.deltaTime;
	}

	public bool IsReady()
	{
		// The comparison is strict: time equal to limit is not ready.
		if(time > limit)
			return true;
		return false;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Reset()
	{
		ResetLimit();
		time = 0.0f;
		paused = false;
	}

	private void ResetLimit()
	{
		limit = Random.Range(limitMin, limitMax);
	}

	public void Setup(float newLimit)
	{
		SetLimit(newLimit);
		Reset();
	}

	public void SetLimit(float newLimit)
	{
		limitMin = newLimit;
		limitMax = newLimit;

		// limit is redrawn here only when time already exceeds the new value; otherwise the old
		// limit stands until Reset.
		if(time > limitMax)
		{
			ResetLimit();
		}
	}

	public void Setup(float newLimitMin, float newLimitMax)
	{
		SetLimit(newLimitMin, newLimitMax);
		Reset();
	}

	/// <summary>
	/// Unlike the one-value overload, this leaves limit unchanged until the next Reset.
	/// </summary>
	public void SetLimit(float newLimitMin, float newLimitMax)
	{
		limitMin = newLimitMin;
		limitMax = newLimitMax;
	}
}
