/*
 * Supplies an EntityController from one of four places: its own serialized field, a variable typed
 * as EntityController, the entity given to Setup, or the first object found with a tag. An origin
 * that cannot resolve yields null.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EntityHelper : HelperBase {

	[SerializeField, HideInInspector]
	private EntityController value = null;

	[SerializeField, HideInInspector]
	private TargetOrigin origin = TargetOrigin.Selected;

	[SerializeField, HideInInspector]
	private string targetTag = string.Empty;

	public EntityHelper(){

	}

	protected override void SetupSpecific(){
		foldoutLabel = "Entity value";
	}
	
	protected override void SetupVariableHelperSpecific(){
		variableHelper.SetType(CommonType.EntityController);
	}

	public override object GetValue(){
		switch(origin){
		case TargetOrigin.Selected:
			return value;

		case TargetOrigin.Variable:
			SetupVariableHelper();
			if(variableHelper.Ready()){
				return variableHelper.GetValue();
			}
			break;
		
		case TargetOrigin.This:
			// This is the entity passed to Setup; before Setup runs it is null.
			return entity;

		case TargetOrigin.Tag:
			return FindWithTag();
		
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

	/// <summary>
	/// Returns null when no object has the tag or the tagged object lacks an EntityController
	/// component.
	/// </summary>
	private EntityController FindWithTag(){
		GameObject tagObject = GameObject.FindWithTag(targetTag);
		EntityController tagEntity = null;
		if(tagObject != null){
			tagEntity = tagObject.GetComponent<EntityController>();
		}
		return tagEntity;
	}

	protected override void InspectorSpecific(){

	}

	protected override void InspectorOrigin(){

	}

}
