using UnityEngine;

public class Counter : MonoBehaviour {
	public int count = 0;

	/// <summary>
	/// Before Setup the limit is 0, so IsReady is already true.
	/// </summary>
	private int limit = 0;
	private int limitMin;
	private int limitMax;
	
	// Count is greater or equal to Limit
	public bool IsReady () {
		if (count >= limit) {
			return true;
		} else {
			return false;
		}
	}
	
	// Reset count to 0, and get a new limit value to go to
	public void Reset () {
		// Random.Range with ints excludes the maximum: Setup(3, 6) gives 3, 4 or 5. Equal bounds
		// always return that value.
		limit = Random.Range (limitMin, limitMax);
		count = 0;
	}
	
	// Set up a Counter, with one value returned all the time
	public void Setup ( int newLimit ) {
		limitMin = newLimit;
		limitMax = newLimit;
		Reset();
	}
	
	// Set up a Counter that returns a random number within a range on Reset()
	public void Setup ( int newLimitMin, int newLimitMax ) {
		limitMin = newLimitMin;
		limitMax = newLimitMax;
		Reset();
	}
}
