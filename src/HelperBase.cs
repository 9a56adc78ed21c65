/*
 * Base for helpers that resolve a value on behalf of an owning entity. Setup stores the entity and
 * owner, lets the subclass apply its defaults, then passes both to an existing variable helper.
 * SetupVariableHelper creates that helper lazily and lets the subclass set its type. Subclasses
 * override GetValue and, for message origins, StartListening and StopListening.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class HelperBase {

	[SerializeField, HideInInspector]
	public EntityController entity = null;

	[SerializeField, HideInInspector]
	public RDebuggable owner = null;
	
	[SerializeField, HideInInspector]
	public VariableHelper variableHelper = null;

	[SerializeField, HideInInspector]
	public bool messageUseLatest = false;

	private bool listening = false;
	/// <summary>
	/// Subscribing happens only while the application is playing and only on a false-to-true
	/// change. Setting true twice therefore registers the listener once, and setting false
	/// unsubscribes only if it had subscribed.
	/// </summary>
	protected bool Listening {
		get {
			return listening;
		}
		set {
			if(!listening && value == true && Application.isPlaying){
				StartListening();
				listening = true;
			}
			else if(listening && value == false){
				StopListening();
				listening = false;
			}
		}
	}

	[SerializeField, HideInInspector]
	public string foldoutLabel = "Value";
	
	[HideInInspector, SerializeField]
	public bool editorShowFoldout = true;

	[SerializeField, HideInInspector]
	public string messageName = string.Empty;

	public void Setup(EntityController inEntity, RDebuggable inOwner, string inFoldoutLabel){
		Setup(inEntity, inOwner);
		foldoutLabel = inFoldoutLabel;
	}

	public void Setup(EntityController inEntity, RDebuggable inOwner){
		entity = inEntity;
		owner = inOwner;
		SetupSpecific ();
		if(variableHelper != null){
			variableHelper.Setup(entity, owner);
		}
	}

	public void SetupVariableHelper(){
		if(variableHelper == null){
			variableHelper = new VariableHelper();
			// A helper created before Setup stays without entity and owner until Setup is called
			// again.
			if(entity != null && owner != null){
				variableHelper.Setup(entity, owner);
			}
		}
		// Runs on every call, so the subclass retypes the helper even when it already existed.
		SetupVariableHelperSpecific();
	}

	protected virtual void SetupVariableHelperSpecific(){

	}

	protected virtual void SetupSpecific(){
		foldoutLabel = "Value";
	}

	protected virtual void StartListening(){

	}

	protected virtual void StopListening(){

	}
	
	public List<object> GetValueMultiple(){
		return null;
	}

	public virtual object GetValue(){
		return null;
	}
	
	protected virtual string GetValueAsStringMultiple(){
		return string.Empty;
	}
	
	public virtual string GetValueAsString(){
		return string.Empty;
	}

	public virtual void Inspector(){

	}
	
	protected virtual void InspectorSpecific(){
		
	}

	protected virtual void InspectorOrigin(){

	}

	protected void InspectorStart(){
		InspectorStart(false, -1, false);
	}
	
	protected bool InspectorStart(bool multiple, int index, bool showRemoveButton){
		bool remove = false;
		return remove;
	}

}
