/*
 * Stores a ten-slot high-score table in PlayerPrefs under keys "highScores.<i>.score",
 * ".multiplier" and ".name". Reading HighScores builds fresh objects from those keys. Assigning it
 * writes each element back. AddHighScore reads the table, puts a qualifying score into the lowest
 * slot, sorts the table by score from high to low, and saves it.
 */
using UnityEngine;

[System.Serializable]
public class ScoreGame_HighScore {
	public float score;
	public float multiplier;
	public string name = string.Empty;
}

public static class ScoreGame_ScoreTable {
	public static ScoreGame_HighScore[] HighScores {
		get {
			// Only the score key decides whether a slot exists. Without it, the slot reads as 0
			// with an empty name, so the getter always returns ten filled entries.
			int tableSize = 10;
			ScoreGame_HighScore[] highScores = new ScoreGame_HighScore[tableSize];
			
			for (int i = 0; i < highScores.Length; i++) {
				highScores[i] = new ScoreGame_HighScore();
				if (PlayerPrefs.HasKey("highScores." + i + ".score")) {
					highScores[i].score = PlayerPrefs.GetFloat("highScores." + i + ".score");
					highScores[i].multiplier = PlayerPrefs.GetFloat("highScores." + i + ".multiplier");
					highScores[i].name = PlayerPrefs.GetString("highScores." + i + ".name");
				} else {
					highScores[i].score = 0;
					highScores[i].multiplier = 0;
					highScores[i].name = string.Empty;
				}
			}
			
			return highScores;
		}
		set {
			// Writes as many slots as the array holds, while the getter reads back only the first
			// ten.
			for (int i = 0; i < value.Length; i++) {
				PlayerPrefs.SetFloat("highScores." + i + ".score", value[i].score);
				PlayerPrefs.SetFloat("highScores." + i + ".multiplier", value[i].multiplier);
				PlayerPrefs.SetString("highScores." + i + ".name", value[i].name);
			}
		}
	}
	
	public static void AddHighScore(float inScore, float inMultiplier, string inName) {
		ScoreGame_HighScore newHighScore = CreateHighScore(inScore, inMultiplier, inName);
		newHighScore.name = inName;
		
		ScoreGame_HighScore[] tmpHighScores = HighScores;
		
		// A score must be strictly higher than the last slot's score. For example, with the last
		// slot at 50, a 50 is dropped, while a 51 replaces that slot and the sort then moves it
		// up.
		if (newHighScore.score > tmpHighScores[tmpHighScores.Length - 1].score) {
			tmpHighScores[tmpHighScores.Length - 1] = newHighScore;
		}
		
		tmpHighScores = Sort(tmpHighScores);
		
		HighScores = tmpHighScores;
	}
	
	/// <summary>
	/// Bubble sort by score from high to low, done in place; the same array is returned. Equal
	/// scores are never swapped, so ties keep their order and an older entry stays above a new
	/// equal one.
	/// </summary>
	public static ScoreGame_HighScore[] Sort(ScoreGame_HighScore[] highScores) {
		bool swapped = false;
		ScoreGame_HighScore temp;
		
		do {
			swapped = false;
			
			for (int i = 1; i < highScores.Length; i++) {
				if (highScores[i - 1].score < highScores[i].score) {
					temp = highScores[i];
					highScores[i] = highScores[i - 1];
					highScores[i - 1] = temp;
					swapped = true;
				}
			}
		} while (swapped);
		
		return highScores;
	}
	
	public static ScoreGame_HighScore CreateHighScore(float inScore, float inMultiplier, string inName) {
		return new ScoreGame_HighScore {score = inScore, multiplier = inMultiplier, name = inName};
	}
}
