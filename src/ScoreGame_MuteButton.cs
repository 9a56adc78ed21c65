/*
 * Runs the on-screen mute control. Start restores the mute setting from the PlayerPrefs key
 * "muted" (1 means muted), and MuteOn and MuteOff forward to ScoreGame_GameController.a and swap
 * the sprite. Start also sorts the sprite's tweens by group. Update fades the button in while the
 * mouse moves inside the window and fades it out after timeBeforeHide seconds without movement.
 * The "Mute" input button toggles the state.
 */
using UnityEngine;

public class ScoreGame_MuteButton : MonoBehaviour {
	
	public UISprite sprite;
	public string muteSprite;
	public string playSprite;
	
	TweenAlpha tweenFadeIn;
	TweenAlpha tweenFadeOut;
	
	Vector3 lastMousePosition = Vector3.zero;
	float timeSinceLastMouse = 0;
	float timeBeforeHide = 2f;
	
	void Start () {
		if (PlayerPrefs.GetInt("muted") == 1) {
			MuteOn();
		} else {
			MuteOff();
		}
		
		// The sprite needs at least two TweenAlpha components. The first two are sorted by
		// tweenGroup, and the one in group 0 becomes the fade-in tween.
		TweenAlpha[] allTweens = sprite.GetComponents<TweenAlpha>();
		if (allTweens[0].tweenGroup == 0) {
			tweenFadeIn = allTweens[0];
		} else {
			tweenFadeOut = allTweens[0];
		}
		if (allTweens[1].tweenGroup == 0) {
			tweenFadeIn = allTweens[1];
		} else {
			tweenFadeOut = allTweens[1];
		}
	}
	
	void Update() {
		Vector3 currentMousePosition = Input.mousePosition;
		// Movement counts only when the pointer lies strictly inside the screen. A cursor at x = 0
		// or outside the window runs the hide timer instead.
		if (currentMousePosition != lastMousePosition &&
			currentMousePosition.x > 0 &&
			currentMousePosition.x < Screen.width &&
			currentMousePosition.y > 0 &&
			currentMousePosition.y < Screen.height) {
			Show();
			timeSinceLastMouse = 0;
		}else{
			timeSinceLastMouse += Time.deltaTime;
			// With the 2 second default, once the mouse has been still that long Hide is called on
			// every frame until it moves again.
			if (timeSinceLastMouse > timeBeforeHide) {
				Hide();
			}
		}
		
		if (Input.GetButtonDown("Mute")) {
			Toggle();
		}
		
		lastMousePosition = currentMousePosition;
	}
	
	void Toggle() {
		if (ScoreGame_GameController.a.muted) {
			MuteOff();
		} else {
			MuteOn();
		}
	}
	
	void MuteOn() {
		ScoreGame_GameController.a.MuteOn();
		sprite.spriteName = muteSprite;
		sprite.MakePixelPerfect();
	}
	
	void MuteOff() {
		ScoreGame_GameController.a.MuteOff();
		sprite.spriteName = playSprite;
		sprite.MakePixelPerfect();
	}

	void HoverOver() {
		tweenFadeIn.enabled = false;
	}
	
	void HoverOut() {
	}
	
	void Show() {
		tweenFadeIn.Play(true);
	}
	
	/// <summary>
	/// Hiding plays the fade-in tween backwards rather than starting a separate tween.
	/// </summary>
	void Hide() {
		tweenFadeIn.Play(false);
	}
}
