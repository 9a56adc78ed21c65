using UnityEngine;

public class ScoreGame_TextFromVar : MonoBehaviour {

	public EntityController variableHolder;
	public string variableKey;
	public string preString;
	public string postString;
	
	TextMesh textMesh;
	public bool roundFloatToInt = true;

	void Start () {
		textMesh = GetComponent<TextMesh>();
	}
	
	void Update () {
		object variable = variableHolder.GetVar(variableKey);
		
		// With roundFloatToInt on, floats are rounded to the nearest int, so 12.6 shows as 13. A null
		// value adds nothing to the text.
		if (roundFloatToInt && variable is float) {
			variable = Mathf.RoundToInt((float)variable);
		}
		
    	textMesh.text = preString;
    	textMesh.text += variable;
    	textMesh.text += postString;
	}
}
