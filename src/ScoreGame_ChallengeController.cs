/*
 * Keeps a fixed number of challenges active, stores them with the full list in the entity's shared
 * variables, and completes them once they are satisfied. Each tick it first refills slots whose
 * challenge is complete, then calls CompleteBase on any active challenge that reports itself
 * satisfied, so a slot freed this tick is refilled on the next.
 */
using UnityEngine;

public class ScoreGame_ChallengeController : StateMachine
{
	public ScoreGame_Challenge[] challengeList;
	public int maxActiveChallenges = 3;
	
	// Use this for initialization
	void Start()
	{
		AddRootState("ChallengeController", null, null, null);
		
		State state = rootState.AddState("state", null, null, ActionStateActive);

		rootState.initialState = state;
		SetupChallengeList();
	}

	public void ActionStateActive()
	{
		UpdateActiveChallenges();
		ScoreGame_Challenge[] activeChallenges 	= (ScoreGame_Challenge[])entity.GetVar("activeChallenges");
		for (int i = 0; i < activeChallenges.Length; i++)
		{
			if (activeChallenges[i] != null
				&& activeChallenges[i].IsSatisfiedBase())
			{
				activeChallenges[i].CompleteBase();
			}
		}
	}

	
	private void SetupChallengeList()
	{
		entity							= GetComponent<EntityController>();
		
		entity.SetVar("challengeList", challengeList);
		
		// Slots are filled with the first incomplete challenges in list order, and any left over
		// stay null: with 3 slots and [A done, B, C, D], the result is [B, C, D].
		ScoreGame_Challenge[] activeChallenges 	= new ScoreGame_Challenge[maxActiveChallenges];
		
		int i = 0;
		foreach (var challenge in challengeList)
		{
			if (!challenge.complete)
			{
				activeChallenges[i] = challenge;
				print (activeChallenges[i].description);
				i++;
			}
			if (i >= maxActiveChallenges)
			{
				break;
			}
		}

		entity.SetVar("activeChallenges", 	activeChallenges);
	}

	public void UpdateActiveChallenges()
	{
		if (!entity.ContainsVar("activeChallenges"))
		{
			SetupChallengeList();
		}
		
		ScoreGame_Challenge[] activeChallenges 	= (ScoreGame_Challenge[])entity.GetVar("activeChallenges");

		for (int i = 0; i < activeChallenges.Length; i++)
		{
			if (activeChallenges[i] != null
				&& activeChallenges[i].complete)
			{
				activeChallenges[i] 		= null;
				ScoreGame_Challenge[] challengeList 		= (ScoreGame_Challenge[])entity.GetVar("challengeList");
				foreach (var challenge in challengeList)
				{
					// A replacement must be incomplete and not already in a slot; if none
					// qualifies, the slot stays null.
					if (!challenge.complete
						&& System.Array.IndexOf(activeChallenges, challenge) < 0)
					{
						activeChallenges[i] = challenge;
						break;
					}
				}
			}
		}
	}
}
