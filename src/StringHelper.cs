/*
 * Supplies a string either from its own serialized field, which is empty by default, or, with the
 * Variable origin, from an entity variable read through a VariableHelper typed as string.
 */
using UnityEngine;

[System.Serializable]
public class StringHelper : HelperBase {
	
	[SerializeField, HideInInspector]
	private ValueOrigin origin = ValueOrigin.Selected;

	[SerializeField, HideInInspector]
	private string value = string.Empty;
	
	public StringHelper(){

	}

	protected override void SetupSpecific(){
		foldoutLabel = "String value";
	}

	protected override void SetupVariableHelperSpecific(){
		variableHelper.SetType(CommonType.String);
	}

	public override object GetValue(){
		switch(origin){
		case ValueOrigin.Selected:
			return value;

		case ValueOrigin.Variable:
			// The helper is created on first read and retyped each time. Null comes back when it
			// cannot resolve.
			SetupVariableHelper();
			if(variableHelper.Ready()){
				return variableHelper.GetValue();
			}
			break;

		default:
			Debug.Log("Not yet implemented");
			break;
		}
		
		return null;
	}
	
	public override string GetValueAsString (){
		string output = string.Empty;
		
		return output;
	}

	protected override void InspectorSpecific(){

	}

	protected override void InspectorOrigin(){

	}

}
