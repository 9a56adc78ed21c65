/*
 * Derives from the shared controller base and keeps a key string and two score-service addresses
 * as constants, plus the pre-game state and two text objects.
 */
using UnityEngine;

public class ScoreGame_GameControllerPostGame : ScoreGame_GameControllerBase {
	private const string secretKey = "YOUR_SECRET_KEY";
	private const string addScoreURL = "http://scores.example/b/player/scoregame/addscore.php";
	private const string highscoreURL = "http://scores.example/b/player/scoregame/display.php";
	
	public MonoBehaviour statePreGame;
	public GameObject textPostGame;
	public GameObject textHighScoreTable;
}
