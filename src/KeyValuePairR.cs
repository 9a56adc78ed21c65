/*
 * One key and object value pair, as stored in the list of a DictionaryR.
 */
using UnityEngine;

[System.Serializable]
public class KeyValuePairR {
	
	public string key;
	public object value;
	
	public KeyValuePairR(){
		
	}

}
