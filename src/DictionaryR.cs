/*
 * Keeps string-keyed object values in a serializable list of pairs and searches it linearly, so
 * lookups cost more as entries grow. SetVar updates the first pair whose key matches or else
 * appends a new one. Entries added only through SetVar therefore keep unique keys.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DictionaryR  {

	[SerializeField]
	public List<KeyValuePairR> list;
	
	public DictionaryR(){
		list = new List<KeyValuePairR>();
	}
	
	public bool ContainsKey(string inKey){
		foreach (KeyValuePairR kvp in list){
			if(kvp.key == inKey){
				return true;
			}
		}
		return false;
	}
	
	public bool ContainsKey<T>(string inKey){
		foreach (KeyValuePairR kvp in list){
			if(kvp.key == inKey){
				if(kvp.value is T){
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns default(T) when the key is missing or its value is not a T. For example, a key
	/// holding a boxed int read as GetVar&lt;string&gt; gives null rather than throwing a cast
	/// error.
	/// </summary>
	public T GetVar<T>(string inKey){
		T varToGet;
		if(ContainsKey<T>(inKey)){
			varToGet = (T)GetVar(inKey);
		}
		else {
			varToGet = default(T);
		}
		
		return varToGet;
	}
	
	public object GetVar(string inKey){
		foreach (KeyValuePairR kvp in list){
			if(kvp.key == inKey){
				return kvp.value;
			}
		}
		return null;
	}
	
	public void SetVar(string inKey, object inValue){
		if(ContainsKey(inKey)){
			foreach (KeyValuePairR kvp in list){
				if(kvp.key == inKey){
					kvp.value = inValue;
					break;
				}
			}
		}
		else {
			Add(inKey, inValue);
		}
	}
	
	private void Add(string inKey, object inValue){
		KeyValuePairR newKVP = new KeyValuePairR();
		newKVP.key = inKey;
		newKVP.value = inValue;
		list.Add(newKVP);
	}
	
	public void Remove(string inKey){
		KeyValuePairR kvpToRemove = null;
		foreach (KeyValuePairR kvp in list){
			if(kvp.key == inKey){
				kvpToRemove = kvp;
				break;
			}
		}
		if(kvpToRemove != null){
			list.Remove(kvpToRemove);
		}
	}

	public string[] KeyList(){
		string[] newList = new string[list.Count];
		for(int i = 0; i < list.Count; i++){
			newList[i] = list[i].key;
		}
		return newList;
	}
}
