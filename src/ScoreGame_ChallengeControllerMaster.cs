/*
 * Holds the challenge list and a limit on active challenges, three by default.
 */
using UnityEngine;

public class ScoreGame_ChallengeControllerMaster : MonoBehaviour
{
	public ScoreGame_Challenge[] challengeList;
	
	private EntityController entity;
	
	public int maxActiveChallenges = 3;
}
