/*
 * Resolves an EntityComponent of a chosen type from one of four places: a stored field, a
 * variable, the setup entity, or the first entity found by tag. SetType must be called first;
 * until a type is chosen, GetValue returns null for every origin. With the Variable origin,
 * componentOrigin decides what the variable holds. In Direct mode it is the component itself;
 * otherwise it is an EntityController that FindValueOn searches for the type.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EntityComponentHelper : HelperBase {

	[SerializeField, HideInInspector]
	private EntityComponent value = null;

	[SerializeField, HideInInspector]
	private System.Type type;

	[SerializeField, HideInInspector]
	private bool typeChosen;
	
	[SerializeField, HideInInspector]
	private ComponentOrigin componentOrigin = ComponentOrigin.Direct;

	[SerializeField, HideInInspector]
	private TargetOrigin origin = TargetOrigin.Selected;

	[SerializeField, HideInInspector]
	private string targetTag = string.Empty;

	public EntityComponentHelper(){

	}

	protected override void SetupSpecific(){
		foldoutLabel = "Entity value";
	}

	public void SetType<T>() where T : EntityComponent {
		type = typeof(T);
		typeChosen = true;
	}

	public void SetType(System.Type inType){
		type = inType;
		typeChosen = true;
	}

	/// <summary>
	/// In Direct mode the variable must hold the component's own type. Otherwise it must hold an
	/// EntityController, which is why the cast on the Variable path targets that class.
	/// </summary>
	protected override void SetupVariableHelperSpecific(){
		if(componentOrigin == ComponentOrigin.Direct){
			variableHelper.SetType(type);
		}
		else {
			variableHelper.SetType<EntityController>();
		}
	}

	public override object GetValue(){
		if(Ready()){
			switch(origin){
			case TargetOrigin.Selected:
				return value;

			case TargetOrigin.Variable:
				SetupVariableHelper();
				if(variableHelper.Ready()){
					if(componentOrigin == ComponentOrigin.Direct){
						return variableHelper.GetValue();
					}
					else {
						return FindValueOn((EntityController)variableHelper.GetValue());
					}
				}
				break;

			case TargetOrigin.This:
				return FindValueOn(entity);
			
			case TargetOrigin.Tag:
				return FindValueOn(EntityWithTag());
			
			default:
				Debug.Log("Not yet implemented");
				break;
			}
		}
		
		return null;
	}
	
	private bool Ready(){
		if(typeChosen){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null when no parent entity was found, as with a missing tag or an unresolved
	/// variable, instead of calling into a null controller.
	/// </summary>
	private EntityComponent FindValueOn(EntityController valueParent){
		EntityComponent newValue = null;
		if(valueParent != null){
			newValue = valueParent.GetEntityComponent(type);
			return newValue;
		}
		return null;
	}
	
	public override string GetValueAsString (){
		string output = string.Empty;
		
		return output;
	}

	public static string GetValueAsString(EntityComponent inValue){
		string output = string.Empty;
		
		return output;
	}

	private EntityController EntityWithTag(){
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
