/*
 * Base challenge: IsSatisfiedBase reports the subclass check only until CompleteBase marks it
 * complete and runs the Complete hook.
 */
using UnityEngine;

public class ScoreGame_Challenge : MonoBehaviour
{
	public bool complete = false;
	public string description = string.Empty;

	public bool IsSatisfiedBase()
	{
		if (!this.complete && this.IsSatisfied())
			return true;
		return false;
	}

	protected virtual bool IsSatisfied()
	{
		return false;
	}
	
	public void CompleteBase()
	{
		this.complete = true;
		this.Complete();
	}
	
	protected virtual void Complete()
	{}
}
