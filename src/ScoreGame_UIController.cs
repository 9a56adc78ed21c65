/*
 * Drives the menu, controls, in-game and post-game UI panels and the mute and volume widgets
 * through Messenger events registered while enabled. Each show or hide calls Transition, which
 * activates the object when showing, fades it and its child sprites, and turns its buttons and
 * sliders on or off. hiddenObjects overrides all of this: listed objects stay at alpha 0 with
 * their controls disabled. MutedTrue and MutedFalse use it to keep the volume slider hidden while
 * muted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreGame_UIController : EntityComponent {

	public GameObject mainMenu;
	public float mainMenuFadeInTime = 0.2f;
	public float mainMenuFadeOutTime = 0.2f;
	public float mainMenuAlpha = 0.8f;

	public GameObject menuButton;
	public float menuButtonFadeInTime = 0.2f;
	public float menuButtonFadeOutTime = 0.2f;
	public float menuButtonAlpha = 0.3f;

	public GameObject controls;
	public float controlsFadeInTime = 6f;
	public float controlsFadeOutTime = 0.5f;
	public float controlsAlpha = 0.2f;

	public GameObject inGame;
	public float inGameFadeInTime = 6f;
	public float inGameFadeOutTime = 1f;
	public float inGameAlpha = 0.5f;

	public GameObject postGame;
	public float postGameFadeInTime = 4f;
	public float postGameFadeOutTime = 2f;
	public float postGameFadeOutFastTime = 0.2f;
	public float postGameAlpha = 0.8f;

	public UISprite spriteMutedTrue;
	public UISprite spriteMutedFalse;
	public UISlider volumeSlider;

	/// <summary>
	/// Deactivated in Start, but only when running as a web player.
	/// </summary>
	public GameObject[] disableIfWebPlayer;
	/// <summary>
	/// Anything listed here is forced to alpha 0 with its buttons and sliders disabled, whatever a
	/// fade or transition asks for. AddHidden and RemoveHidden add or remove a whole subtree at
	/// once.
	/// </summary>
	public List<GameObject> hiddenObjects = new List<GameObject>();
	/// <summary>
	/// True between MainMenuShow and MainMenuHide. The mute handlers use it to fade their sprites
	/// to menu alpha only while the menu is up.
	/// </summary>
	private bool mainMenuVisible;

	/// <summary>
	/// Registers one handler per message name. OnDisable removes the same fourteen pairs, so the
	/// two lists must be kept matched.
	/// </summary>
	public override void OnEnable() {
		
		base.OnEnable();
		
		Messenger.AddListener("MainMenuShow",			MainMenuShow);
		Messenger.AddListener("MainMenuHide",			MainMenuHide);
		Messenger.AddListener("MenuButtonShow",			MenuButtonShow);
		Messenger.AddListener("MenuButtonHide",			MenuButtonHide);
		Messenger.AddListener("ControlsShow",			ControlsShow);
		Messenger.AddListener("ControlsHide",			ControlsHide);
		Messenger.AddListener("InGameShow",				InGameShow);
		Messenger.AddListener("InGameHide",				InGameHide);
		Messenger.AddListener("PostGameShow",			PostGameShow);
		Messenger.AddListener("PostGameHide",			PostGameHide);
		Messenger.AddListener("PostGameHideFast",		PostGameHideFast);
		Messenger.AddListener("MutedTrue",				MutedTrue);
		Messenger.AddListener("MutedFalse",				MutedFalse);
		// This is the only message here that carries a value, so it uses the generic float
		// Messenger.
		Messenger<float>.AddListener("SetVolumeSlider",	SetVolumeSlider);
		
	}

	public override void OnDisable() {
		
		base.OnDisable();
		
		Messenger.RemoveListener("MainMenuShow",		MainMenuShow);
		Messenger.RemoveListener("MainMenuHide",		MainMenuHide);
		Messenger.RemoveListener("MenuButtonShow",		MenuButtonShow);
		Messenger.RemoveListener("MenuButtonHide",		MenuButtonHide);
		Messenger.RemoveListener("ControlsShow",		ControlsShow);
		Messenger.RemoveListener("ControlsHide",		ControlsHide);
		Messenger.RemoveListener("InGameShow",			InGameShow);
		Messenger.RemoveListener("InGameHide",			InGameHide);
		Messenger.RemoveListener("PostGameShow",		PostGameShow);
		Messenger.RemoveListener("PostGameHide",		PostGameHide);
		Messenger.RemoveListener("PostGameHideFast",	PostGameHideFast);
		Messenger.RemoveListener("MutedTrue",			MutedTrue);
		Messenger.RemoveListener("MutedFalse",			MutedFalse);
		Messenger<float>.RemoveListener("SetVolumeSlider",	SetVolumeSlider);

	}

	/// <summary>
	/// Every panel is set to alpha 0 at once with its controls disabled. The panels stay active,
	/// because Transition only activates objects and never deactivates them.
	/// </summary>
	void Start () {
		Transition(mainMenu, 0, 0, false);
		Transition(menuButton, 0, 0, false);
		Transition(controls, 0, 0, false);
		Transition(inGame, 0, 0, false);
		Transition(postGame, 0, 0, false);

		if (Application.isWebPlayer) {
			foreach (GameObject g in disableIfWebPlayer) {
				g.SetActive(false);
			}
		}
	}
	
	// Helper Methods
	
	public void MainMenuShow() {
		mainMenuVisible = true;
		Transition(mainMenu, mainMenuAlpha, mainMenuFadeInTime, true);
	}
	
	public void MainMenuHide() {
		mainMenuVisible = false;
		Transition(mainMenu, 0, mainMenuFadeOutTime, false);
	}
	
	public void MenuButtonShow() {
		Transition(menuButton, menuButtonAlpha, menuButtonFadeInTime, true);
	}
	
	public void MenuButtonHide() {
		Transition(menuButton, 0, menuButtonFadeOutTime, false);
	}
	
	public void ControlsShow() {
		Transition(controls, controlsAlpha, controlsFadeInTime, true);
	}
	
	public void ControlsHide() {
		Transition(controls, 0, controlsFadeOutTime, false);
	}
	
	public void InGameShow() {
		Transition(inGame, inGameAlpha, inGameFadeInTime, true);
	}
	
	public void InGameHide() {
		Transition(inGame, 0, inGameFadeOutTime, false);
	}
	
	public void PostGameShow() {
		Transition(postGame, postGameAlpha, postGameFadeInTime, true);
	}
	
	public void PostGameHide() {
		Transition(postGame, 0, postGameFadeOutTime, false);
	}
	
	public void PostGameHideFast() {
		Transition(postGame, 0, postGameFadeOutFastTime, false);
	}
	
	public void MutedTrue() {
		
		if (mainMenuVisible) {
			// The muted sprite reaches menu alpha at once only while the menu is open. Otherwise
			// it is just enabled and stays faded until the next menu fade reaches it.
			Fade(spriteMutedTrue.gameObject, mainMenuAlpha, 0);
		}
		spriteMutedTrue.enabled = true;
		
		Fade(spriteMutedFalse.gameObject, 0, 0);
		spriteMutedFalse.enabled = false;

		Transition(volumeSlider.gameObject, 0, 0, false);
		// From here on, every Fade or ButtonsEnabled call that reaches the slider keeps it at 0
		// and disabled. For example, MainMenuShow at 0.8 leaves the slider at 0.
		AddHidden(volumeSlider.gameObject);
	}
	
	public void MutedFalse() {
		
		Fade(spriteMutedTrue.gameObject, 0, 0);
		spriteMutedTrue.enabled = false;
		
		if (mainMenuVisible) {
			Fade(spriteMutedFalse.gameObject, mainMenuAlpha, 0);
		}
		spriteMutedFalse.enabled = true;

		// The slider must leave the hidden list before its transition. Otherwise Fade would still
		// force alpha 0 and ComponentEnabled would keep it disabled.
		RemoveHidden(volumeSlider.gameObject);
		if (mainMenuVisible) {
			Transition(volumeSlider.gameObject, mainMenuAlpha, 0, true);
		} else {
			// With the menu closed, the slider stays at alpha 0 with its controls off until the menu
			// shows it again.
			Transition(volumeSlider.gameObject, 0, 0, false);
		}
	}

	/// <summary>
	/// The value is set directly, whether or not the slider is currently hidden.
	/// </summary>
	public void SetVolumeSlider(float newSliderValue) {
		volumeSlider.sliderValue = newSliderValue;
	}

	/// <summary>
	/// Stops any running iTween on target and starts an iTween fade on it. It also starts an NGUI
	/// TweenAlpha on each sprite under it, so both systems move toward the same alpha.
	/// </summary>
	void Fade(GameObject target, float alpha, float time) {
		// A hidden target always fades to 0, whatever alpha was requested.
		if (hiddenObjects.Contains(target)) alpha = 0;
		
		iTween.Stop(target);
		Hashtable args = new Hashtable();
		args["alpha"] = alpha;
		args["time"] = time;
		iTween.FadeTo(target, args);
		
		// The search includes target itself but only active children. Hidden children get 0; for
		// example, fading the menu to 0.8 while the slider is hidden leaves the slider's sprites
		// at 0.
		UISprite[] sprites = target.GetComponentsInChildren<UISprite>();
		foreach(UISprite s in sprites) {
			if (hiddenObjects.Contains(s.gameObject)) {
				TweenAlpha.Begin(s.gameObject, time, 0);
			} else {
				TweenAlpha.Begin(s.gameObject, time, alpha);
			}
		}
	}
	
	/// <summary>
	/// Covers every UIButtonMessage, UIButtonSound and UISlider under target. Each goes through
	/// ComponentEnabled, so hidden ones stay off even when state is true.
	/// </summary>
	void ButtonsEnabled(GameObject target, bool state) {
		UIButtonMessage[] messageButtons = target.GetComponentsInChildren<UIButtonMessage>();
		UIButtonSound[] soundButtons = target.GetComponentsInChildren<UIButtonSound>();
		UISlider[] sliders = target.GetComponentsInChildren<UISlider>();
		
		foreach(UIButtonMessage b in messageButtons) {
			ComponentEnabled(b, state);
		}
		foreach(UIButtonSound b in soundButtons) {
			ComponentEnabled(b, state);
		}
		foreach(UISlider b in sliders) {
			ComponentEnabled(b, state);
		}
	}
	
	void ComponentEnabled(Behaviour target, bool state) {
		if (hiddenObjects.Contains(target.gameObject)) {
			target.enabled = false;
		} else {
			target.enabled = state;
		}
	}
	
	/// <summary>
	/// Showing activates the object before fading, so the searches for its child sprites and
	/// controls find them. Hiding only fades and disables the controls, and leaves the object
	/// active.
	/// </summary>
	void Transition(GameObject target, float alpha, float time, bool state) {
		if (state) {
			target.SetActive(true);
		}
		Fade(target, alpha, time);
		ButtonsEnabled(target, state);
	}
	
	/// <summary>
	/// Adds target and each active descendant, skipping any already listed, so each object appears
	/// at most once.
	/// </summary>
	void AddHidden(GameObject target) {
		Transform[] children = target.GetComponentsInChildren<Transform>();
		foreach (Transform c in children) {
			if (!hiddenObjects.Contains(c.gameObject)) hiddenObjects.Add(c.gameObject);
		}
	}
	
	/// <summary>
	/// Removes target and its active descendants; objects that were not listed are simply passed
	/// over.
	/// </summary>
	void RemoveHidden(GameObject target) {
		Transform[] children = target.GetComponentsInChildren<Transform>();
		foreach (Transform c in children) {
			hiddenObjects.Remove(c.gameObject);
		}
	}
}
