/*
 * Supplies a Vector3 from one of four places: its field, a variable, the setup entity's position,
 * or a queue filled by Messenger broadcasts under messageName. Listening starts in Setup, and only
 * when the origin is already Message.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Vector3Helper : HelperBase {

	[SerializeField, HideInInspector]
	public TargetOrigin origin = TargetOrigin.Selected;
	
	[SerializeField, HideInInspector]
	public Vector3 value = Vector3.zero;

	[SerializeField, HideInInspector]
	private List<Vector3> receivedValues = new List<Vector3>();

	public Vector3Helper(){

	}

	protected override void SetupSpecific(){
		foldoutLabel = "Vector3 value";
		if(origin == TargetOrigin.Message){
			Listening = true;
		}
	}
	
	protected override void StartListening(){
		Messenger <Vector3>.AddListener(messageName, ReceiveMessage);
	}
	
	protected override void StopListening(){
		Messenger <Vector3>.RemoveListener(messageName, ReceiveMessage);
	}
	
	public void ReceiveMessage(Vector3 inValue){
		// With messageUseLatest, each message replaces the queue, so only the newest position is
		// kept.
		if(messageUseLatest){
			receivedValues = new List<Vector3>();
		}
		receivedValues.Add(inValue);
	}

	protected override void SetupVariableHelperSpecific(){
		variableHelper.SetType(CommonType.Vector3);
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

		// Takes the oldest queued position but keeps the last; before any message, value is
		// returned as it is.
		case TargetOrigin.Message:
			if(receivedValues.Count > 0) value = receivedValues[0];
			if(receivedValues.Count > 1){
				// Removes the first equal vector, which is the head just read; a later duplicate
				// stays queued.
				receivedValues.Remove(value);
			}
			return value;

		case TargetOrigin.This:
			// Vector3 is a struct, so this returns a copy, and changing it does not move the
			// entity.
			return entity.transform.position;

		default:
			Debug.Log("Not yet implemented");
			break;
		}
		
		return null;
	}
}
