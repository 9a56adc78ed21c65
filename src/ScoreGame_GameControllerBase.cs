/*
 * Empty base component that the pre-game and post-game controllers both derive from.
 */
using UnityEngine;


public class ScoreGame_GameControllerBase : MonoBehaviour {
}
