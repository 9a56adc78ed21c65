/*
 * Supplies a bool either from its own serialized field or, when the origin is Variable, from a
 * named variable on an entity. That variable is read through a VariableHelper, which is created on
 * demand and typed as bool.
 */
using UnityEngine;

[System.Serializable]
public class BoolHelper : HelperBase {

	[SerializeField, HideInInspector]
	private ValueOrigin origin = ValueOrigin.Selected;
	
	[SerializeField, HideInInspector]
	private bool value = false;
	
	public BoolHelper(){

	}

	protected override void SetupSpecific(){
		foldoutLabel = "Bool value";
	}

	protected override void SetupVariableHelperSpecific(){
		variableHelper.SetType(CommonType.Bool);
	}
	
	public override object GetValue(){
		switch(origin){
		case ValueOrigin.Selected:
			return value;

		case ValueOrigin.Variable:
			// Creates the variable helper on first use and retypes it to bool on every read. When
			// it cannot resolve a holder and key, the switch falls through to null.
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
