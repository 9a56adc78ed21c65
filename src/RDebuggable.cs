/*
 * Base behaviour that links on enable, unlinks on disable, and registers with a parent as a debug
 * GUI source when its debug flag changes.
 */
using UnityEngine;

public class RDebuggable : MonoBehaviour{
	[SerializeField,HideInInspector]
	public bool editorShowDebug = false;  // is the component being inspected in the editor?
	[HideInInspector]
	public bool debug = false;
	private bool debugLast = false;
		
	virtual public void OnEnable(){
		MakeLinks();
			
		SetupHelpersBase();
	}
	virtual public void OnDisable(){
		RemoveLinks();
	}
	
	virtual public void MakeLinks(){}
	virtual protected bool RemoveLinks(){return false;}
	
	protected void CheckDebug(){
		// debugLast remembers the last sent state, so each message goes out once per change;
		// calling again with debug still true sends nothing more.
		if(debug && debugLast != debug){ // start debugging
			debugLast = debug;
			SendMessageUpwards("AddDebuggable", this, SendMessageOptions.DontRequireReceiver);
		}else if(!debug && debugLast != debug){ // stop debugging
			debugLast = debug;
			SendMessageUpwards("RemoveDebuggable", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	virtual public void SetupHelpersBase(){
		SetupHelpers();
	}
	virtual protected void SetupHelpers(){}
	
	virtual public void OnDebugGUI(){}
}
