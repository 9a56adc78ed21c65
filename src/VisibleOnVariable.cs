/*
 * Each frame reads a bool named variableName from variableHolder.v. When it differs from the last
 * frame, all child UISprites are set to 0.8 or 0 alpha. They are visible when the bool equals
 * value, and invert flips that.
 */
using UnityEngine;

public class VisibleOnVariable : MonoBehaviour {
	
	public EntityController variableHolder;
	public string variableName;
	
	public bool value;
	public bool invert;
	
	/// <summary>
	/// Starts unset, so the variable's state is applied on the first frame.
	/// </summary>
	private bool? lastValue;
	private UISprite[] uiSprites;

	void Start () {
		// Child sprites are collected once here, so sprites added later are not affected.
		uiSprites = GetComponentsInChildren<UISprite>();
	}
	
	void Update () {
		bool receivedValue = (bool)variableHolder.v[variableName];
		
		if (receivedValue != lastValue) {
			if (receivedValue == value) {
				if (!invert) {
					SetVisible(true);
				} else {
					SetVisible(false);
				}
			} else {
				if (!invert) {
					SetVisible(false);
				} else {
					SetVisible(true);
				}
			}
		}
		lastValue = receivedValue;
	}
	
	void SetVisible(bool visible) {
		float targetAlpha;
		
		if (visible) {
			targetAlpha = 0.8f;
		} else {
			targetAlpha = 0f;
		}
		
		foreach (UISprite s in uiSprites) {
			// A zero duration makes each tween reach its target alpha at once.
			TweenAlpha.Begin(s.gameObject, 0f, targetAlpha);
		}
	}
}
