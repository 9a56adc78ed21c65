/*
 * Each frame, shows the description of the challenge at challengeIndex in the "activeChallenges"
 * array of the entity tagged ChallengeController. A null slot leaves the text empty.
 */
using UnityEngine;

public class ScoreGame_TextFromChallenge : MonoBehaviour {
	
	public int challengeIndex;

	TextMesh textMesh;
	
	void Start () {
		textMesh = GetComponent<TextMesh>();
	}
	
	void Update () {
		EntityController challengeController = EntityController.FindWithTag("ChallengeController");
		ScoreGame_Challenge[] tmpArray = (ScoreGame_Challenge[])challengeController.GetVar("activeChallenges");
		
		ScoreGame_Challenge tmpChallenge = tmpArray[challengeIndex];
		
		if (tmpChallenge != null) {
			textMesh.text = tmpChallenge.description;
		} else {
			textMesh.text = string.Empty;
		}
	}
}
