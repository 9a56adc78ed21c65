/*
 * Holds arrays of text meshes for score, multiplier, time and the high-score table columns; Update
 * is empty.
 */
using UnityEngine;

public class ScoreGame_GameControllerMaster : MonoBehaviour {
	
	public TextMesh[] textScore;
	public TextMesh[] textScoreMultiplier;
	public TextMesh[] textTime;
	public TextMesh[] textScoreTableScores;
	public TextMesh[] textScoreTableMultipliers;
	public TextMesh[] textScoreTableNames;

	void Update () {
	
	}
}
