/*
 * Satisfied once the GameController's "score" variable, converted to float, reaches requiredScore;
 * with requiredScore 100, for example, a score of 100 counts.
 */
using UnityEngine;

public class ScoreGame_ChallengeScore : ScoreGame_Challenge
{
	public float requiredScore;
	
	void Start ()
	{
		this.description = "Reach a score of " + this.requiredScore;
	}
	
	protected override bool IsSatisfied()
	{
		EntityController ec = EntityController.FindWithTag ("GameController");
		float score = System.Convert.ToSingle(ec.GetVar("score"));
		if (score >= this.requiredScore)
			return true;
		return false;
	}
	
	protected override void Complete ()
	{
		print("Score challenge complete");
	}
}
