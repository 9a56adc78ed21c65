using UnityEngine;

public class ScoreGame_Crack : MonoBehaviour
{
	private	LineRenderer	line;
	
	private	float[]		magnitudes;

	// Use this for initialization
	void Start ()
	{
		line	= GetComponent<LineRenderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Throws if the object has no parent.
		float 		scale 	= transform.parent.localScale.x;
		
		scale 		/= 2;
	}
	
	public void SetMagnitudes(int count)
	{
		magnitudes		= new float[count];
		for (int i = 0; i < count; i++)
		{
		}
	}
}
