using UnityEngine;

public class TextFromVar : MonoBehaviour
{
	public EntityController variableHolder;
	public string variableKey;
	public string preString;
	public string postString;
	
	private TextMesh textMesh;
	public bool roundFloatToInt = true;

	private void Start()
	{
		textMesh = GetComponent<TextMesh>();
	}

	// Update is called once per frame
	private void Update()
	{
		object v = variableHolder.GetVar(variableKey);
		// With roundFloatToInt on, a float variable is rounded before display; e.g. 2.5 and 3.5 both
		// show as even integers under Mathf.RoundToInt.
		if(roundFloatToInt && v is float)
		{
			v = Mathf.RoundToInt((float)v);
		}
		// Builds the text from the prefix, the value and the suffix in that order.
		textMesh.text = preString;
		textMesh.text += v;
		textMesh.text += postString;
	}
}
