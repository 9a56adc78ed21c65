/*
 * Supplies a float either from its own serialized field or, with the Variable origin, from an
 * entity variable read through a VariableHelper typed as float.
 */
using UnityEngine;

[System.Serializable]
public class FloatHelper : HelperBase {

	[SerializeField, HideInInspector]
	private ValueOrigin origin = ValueOrigin.Selected;

	[SerializeField, HideInInspector]
	private float value = 0f;

	public FloatHelper(){

	}

	protected override void SetupSpecific(){
		foldoutLabel = "Float value";
	}

	protected override void SetupVariableHelperSpecific(){
		variableHelper.SetType(CommonType.Float);
	}

	public override object GetValue(){
		switch(origin){
		case ValueOrigin.Selected:
			return value;

		case ValueOrigin.Variable:
			// Creates the variable helper if needed and retypes it on each read. Returns null if
			// it cannot resolve a holder and key.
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
