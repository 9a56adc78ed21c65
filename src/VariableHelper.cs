/*
 * Reads and writes a keyed variable on an EntityController holder and checks that the value has
 * the expected type. Ready must run before GetValue or SetValue. It resolves the holder from the
 * setup entity, a tag, or a nested VariableHelper that yields an EntityController, and it restores
 * a custom Type from TypeString when needed. SetType picks the expected type, either a common type
 * mapped to a System.Type or a specific type.
 */
using UnityEngine;
using System;

[Serializable]
public class VariableHelper : HelperBase {
	
	[SerializeField, HideInInspector]
	public TargetOrigin origin;
	
	[SerializeField, HideInInspector]
	public string tag;
	
	[SerializeField, HideInInspector]
	public EntityController holder;
	
	/// <summary>
	/// This private field lacks SerializeField, so Unity does not keep it; for uncommon types it is
	/// rebuilt from TypeString.
	/// </summary>
	[HideInInspector]
	private Type type;

	public Type Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}
	
	[SerializeField, HideInInspector]
	public bool typeChosen;
	
	[SerializeField, HideInInspector]
	public bool specificTypeChosen;
	
	[SerializeField, HideInInspector]
	public string key = string.Empty;

	[SerializeField, HideInInspector]
	public CommonType commonType = CommonType.Bool;

	[HideInInspector, SerializeField]
	public string TypeString = string.Empty;

	protected override void SetupSpecific(){
		foldoutLabel = "Variable";
	}

	protected override void SetupVariableHelperSpecific(){
		variableHelper.SetType(CommonType.EntityController);
	}

	public void SetType<T>(){
		commonType = CommonType.UncommonType;
		Type = typeof(T);
		typeChosen = true;
		specificTypeChosen = true;
	}
	
	public void SetType(Type inType){
		commonType = CommonType.UncommonType;
		Type = inType;
		typeChosen = true;
		specificTypeChosen = true;
	}

	public void SetType(CommonType inCommonType){
		commonType = inCommonType;
		SetTypeInternal(inCommonType);
		typeChosen = true;

		// UncommonType leaves both specificTypeChosen and Type as they were.
		if(commonType != CommonType.UncommonType){
			specificTypeChosen = true;
		}
	}

	public void SetTypeInternal(CommonType inCommonType){
		switch (inCommonType){
		case CommonType.Bool:
			Type = typeof(bool);
			break;
		case CommonType.EntityController:
			Type = typeof(EntityController);
			break;
		case CommonType.Float:
			Type = typeof(float);
			break;
		case CommonType.Int:
			Type = typeof(int);
			break;
		case CommonType.String:
			Type = typeof(string);
			break;
		case CommonType.Transform:
			Type = typeof(Transform);
			break;
		case CommonType.Vector3:
			Type = typeof(Vector3);
			break;
		default:
			break;
		}
	}
	
	public Type GetVarType(){
		//convert type back when jumping between versions
		if(commonType == CommonType.UncommonType && Type == null && !specificTypeChosen){
			Type = TypeFromString(TypeString);
		}
		return Type;
	}
	
	public override object GetValue(){
		//convert type back when jumping between versions
		if(commonType == CommonType.UncommonType && Type == null){
			Type = TypeFromString(TypeString);
		}
		object value = holder.GetVar(key);
		if(value != null){
			// Requires an exact type match, so a derived type does not match. The one conversion
			// is an EntityController stored where a Transform is expected, which yields its
			// transform.
			if(value.GetType() == Type){
				return value;
			}
			else if(value.GetType() == typeof(EntityController) && Type == typeof(Transform)){
				EntityController entityValue = (EntityController)value;
				value = entityValue.transform;
				return value;
			}
			else if(value.GetType() == null){
				Debug.Log("value.GetType() is null");
			}
			else if(Type == null){
				Debug.Log("Type is null");
			}
			else {
				Debug.Log("Error: " + value.GetType().Name + " / " + Type.Name);
			}
			return null;
		}
		return value;
	}
	
	public void SetValue(object newValue){
		holder.SetVar(key, newValue);
	}
	
	public bool ContainsVar(){
		return holder.ContainsVar(key);
	}
	
	public bool Ready(){
		// Sets holder as a side effect for every origin except Selected, which keeps the
		// serialized holder. Returns false when there is no holder, the key is empty, or the
		// custom type is unresolved.
		switch(origin){
		case TargetOrigin.This:
			if(entity != null){
				holder = entity;
			}
			else {
				if(owner != null){
					// With no entity, asks the owner to set up its helpers so that a later call
					// may succeed, but still reports not ready.
					owner.SetupHelpersBase();
					Debug.Log("VariableHelper has no owner");
				}
				return false;
			}
			break;

		case TargetOrigin.Selected:
			break;
		
		case TargetOrigin.Variable:
			SetupVariableHelper();
			// The nested helper is typed as EntityController by SetupVariableHelperSpecific, so
			// its value is cast to the holder.
			holder = variableHelper.Ready() ? (EntityController)variableHelper.GetValue() : null;
			if(holder == null){
				return false;
			}
			break;
		
		case TargetOrigin.Tag:
			GameObject holderObject = GameObject.FindWithTag(tag);
			if(holderObject != null){
				holder = holderObject.GetComponent<EntityController>();
			}
			else {
				holder = null;
				return false;
			}
			break;
		
		default:
			break;
		}
		
		if(commonType == CommonType.UncommonType && Type == null){
			if(!specificTypeChosen){
				Type = TypeFromString(TypeString);
				if(Type == null){
					Debug.Log("Error: custom Type not valid. " + owner.name);
					return false;
				}
			}
		}
		if(holder == null || key.Length <= 0){
			return false;
		}
		return true;
	}
	
	public Type TypeFromString(string inTypeString){
		// Appends the name of the assembly holding this class, so TypeString is resolved against
		// that assembly.
		string typeNameWithAssembly = inTypeString + GetAssemblyName();
		return Type.GetType(typeNameWithAssembly);
	}
	
	protected string GetAssemblyName(){
		string assy = this.GetType().AssemblyQualifiedName;
		string result = string.Empty;
		bool foundComma = false;
		// Keeps the first comma plus the text up to the next comma. For "VariableHelper, Asm, X"
		// the result is ", Asm".
		foreach (char c in assy){
			if(foundComma){
				if(c != ','){
					result += c;
				}
				else {
					break;
				}
			}
			else {
				if(c == ','){
					foundComma = true;
					result += c;
				}
			}
		}
		return result;
	}
}
