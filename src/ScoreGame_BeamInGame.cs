/*
 * Holds a LineRenderer that subclasses can reach, plus a score-change text prefab and a layer
 * mask.
 */
using UnityEngine;

public class ScoreGame_BeamInGame : MonoBehaviour {
	
	protected LineRenderer beamLine;
	public TextMesh prefabTextScoreChange;
	public LayerMask layerMask;
}
