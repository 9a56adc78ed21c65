/*
 * Supplies a Transform from one of five places: its field, a variable, the setup entity, a tagged
 * object, or a queue filled by Messenger broadcasts under messageName. Listening for those
 * broadcasts begins in Setup, and only when the origin is already Message. Each GetValue on that
 * origin then advances through the queue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class TransformHelper : HelperBase {
	
	[SerializeField, HideInInspector]
	public Transform value = null;
	
	[SerializeField, HideInInspector]
	public TargetOrigin origin = TargetOrigin.Selected;

	[SerializeField, HideInInspector]
	public string targetTag = string.Empty;

	[SerializeField, HideInInspector]
	private List<Transform> receivedValues = new List<Transform>();
	
	public TransformHelper(){

	}

	protected override void SetupSpecific(){
		foldoutLabel = "Transform value";
		if(origin == TargetOrigin.Message){
			Listening = true;
		}
	}
	
	protected override void StartListening(){
		Messenger <Transform>.AddListener(messageName, ReceiveMessage);
	}

	protected override void StopListening(){
		Messenger <Transform>.RemoveListener(messageName, ReceiveMessage);
	}

	public void ReceiveMessage(Transform inValue){
		// With messageUseLatest, each message replaces the queue, so reads return only the newest
		// transform.
		if(messageUseLatest){
			receivedValues = new List<Transform>();
		}
		receivedValues.Add(inValue);
	}

	protected override void SetupVariableHelperSpecific(){
		variableHelper.SetType(CommonType.Transform);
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

		// Takes the oldest queued value but keeps the last one, so repeated reads after the queue
		// drains return the final message; before any message, value is returned as it is.
		case TargetOrigin.Message:
			if(receivedValues.Count > 0) value = receivedValues[0];
			if(receivedValues.Count > 1){
				// Remove drops the first equal entry, which is the head just read, even if the
				// same transform was queued twice.
				receivedValues.Remove(value);
			}
			return value;

		case TargetOrigin.This:
			return entity.transform;

		case TargetOrigin.Tag:
			return FindWithTag();
		
		default:
			Debug.Log("Not yet implemented");
			break;
		}
		
		return null;
	}

	public Transform FindWithTag(){
		// Uses the first object found with the tag, or null when none exists.
		GameObject tagObject = GameObject.FindWithTag(targetTag);
		Transform tagTransform = null;
		if(tagObject != null){
			tagTransform = tagObject.transform;
		}
		return tagTransform;
	}
}
