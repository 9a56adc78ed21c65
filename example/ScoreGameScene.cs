// The game's scene and prefabs, built in code: what the Unity scene held, made of the game's own
// classes and set going on the engine stand-in. Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the handles Program drives after Build: the controller's entity, the game component, the
/// volume slider and the menu's mute toggle.
/// </summary>
public class ScoreGameScene
{
	public EntityController gameController;
	public ScoreGame_GameController game;
	public UISlider volumeSlider;
	public UIButtonMessage muteToggle;

	public static ScoreGameScene Build()
	{
		// The tile list is a static field, so it is cleared before any tile is made here.
		ScoreGame_ScoreTile.list = null;
		ScoreGameScene scene = new ScoreGameScene();

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		// The camera sits at z -10, looking at the z 0 play plane. An orthographic size of 10
		// shows y from -10 to 10, which is the 20-unit height of the border below.
		camera.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 10f;
		camera.AddComponent<AudioListener>();

		// These two prefabs fade out and are destroyed after 2 and 4 seconds respectively; see
		// TextPrefab.
		TextMesh textScore = TextPrefab("textScoreChange", 2f);
		TextMesh textGameOver = TextPrefab("textGameOver", 4f);

		// The game controller and its assets.
		GameObject controller = new GameObject("GameController");
		controller.tag = "GameController";
		scene.gameController = controller.AddComponent<EntityController>();
		ScoreGame_GameController game = scene.game = controller.AddComponent<ScoreGame_GameController>();
		game.savePlayerPrefs = true;
		game.saveKongregate = true;
		// The ship starts at (0, -2), and the two enemy start points mirror each other at (-13, 8)
		// and (13, 8).
		game.positionAvatar = Empty("positionAvatar", null, new Vector3(0f, -2f, 0f)).transform;
		game.positionBeamEnemy01 = Empty("positionBeamEnemy01", null, new Vector3(-13f, 8f, 0f)).transform;
		game.positionBeamEnemy02 = Empty("positionBeamEnemy02", null, new Vector3(13f, 8f, 0f)).transform;
		game.stringsBeatenHighScore = Strings("New high score!", "Record broken!");

		Assets assets = controller.AddComponent<Assets>();
		assets.avatar = Avatar(textGameOver);
		assets.beamEnemy = BeamEnemy();
		assets.follower = Follower();
		assets.audioAvatarDeath = new AudioClip[] { AudioClip.Blank("avatarDeath01", 1.5f), AudioClip.Blank("avatarDeath02", 2f) };
		GameObject death = Prefab("pfxDeath");
		// The death effect is red; the other Detonator fields keep their defaults.
		death.AddComponent<Detonator>().color = Color.red;
		assets.pfxDeath = death.transform;

		GameObject cursor = Empty("cursorEffects", null, Vector3.zero);
		Empty("cursorLight", cursor, Vector3.zero).AddComponent<Light>();
		Empty("cursorTrail", cursor, Vector3.zero).AddComponent<TrailRenderer>().material = Material("Particles/Additive", Color.cyan);
		GameObject circle = Empty("cursorCircle", cursor, Vector3.zero);
		circle.AddComponent<MeshRenderer>().material = Material("Particles/Additive", Color.cyan);
		// BuildCircleMesh rebuilds the ring whenever a radius changes, so setting outerRadius is
		// enough to size it. The inner radius stays 0, which gives a full disc.
		circle.AddComponent<BuildCircleMesh>().outerRadius = 52f;
		game.objectCursorEffects = cursor;

		// At z 5 the flash lies behind the z 0 play plane as seen from the camera at z -10.
		GameObject flash = Empty("screenFlash", null, new Vector3(0f, 0f, 5f));
		flash.AddComponent<MeshRenderer>().material = Material("Transparent/Diffuse", Color.white);
		game.objectScreenFlash = flash;

		// The interface beneath the game controller.
		GameObject ui = Empty("UI", controller, Vector3.zero);
		ScoreGame_UIController uiController = ui.AddComponent<ScoreGame_UIController>();
		uiController.mainMenu = Empty("mainMenu", ui, Vector3.zero);
		game.textMainMenu = Text("title", uiController.mainMenu, "SCORE GAME", new Vector3(0f, 4f, 0f));
		Text("resume", uiController.mainMenu, "Resume", new Vector3(0f, 1f, 0f));
		Text("quit", uiController.mainMenu, "Quit", new Vector3(0f, -1f, 0f));
		// The mute toggle sends MuteToggle to the controller object. Its two child sprites show
		// the muted and unmuted states.
		scene.muteToggle = Button("muteToggle", uiController.mainMenu, controller, "MuteToggle", new Vector3(-3f, -3f, 0f));
		uiController.spriteMutedTrue = Sprite("spriteMutedTrue", scene.muteToggle.gameObject, "muted");
		uiController.spriteMutedFalse = Sprite("spriteMutedFalse", scene.muteToggle.gameObject, "unmuted");
		GameObject slider = Empty("volumeSlider", uiController.mainMenu, new Vector3(2f, -3f, 0f));
		Sprite("sliderBar", slider, "bar");
		// The same slider is stored on both the scene, for Program's volume command, and the UI
		// controller.
		scene.volumeSlider = uiController.volumeSlider = slider.AddComponent<UISlider>();
		scene.volumeSlider.eventReceiver = controller;
		scene.volumeSlider.functionName = "SliderVolume";

		// The menu button sits at the top right (14, 9), and the separate mute button sits at the
		// bottom right (14, -9).
		uiController.menuButton = Empty("menuButton", ui, new Vector3(14f, 9f, 0f));
		Text("menuButtonText", uiController.menuButton, "Menu", Vector3.zero);
		uiController.controls = Empty("controls", ui, Vector3.zero);
		game.textPreGameControls = Text("controlsText", uiController.controls, "Arrow keys to move", new Vector3(0f, -6f, 0f));
		uiController.inGame = Empty("inGame", ui, Vector3.zero);
		// The variable texts show their prefix followed by the named controller variable, e.g.
		// "Best " with highScore.
		game.textInGameHighScore = VarText("inGameHighScore", uiController.inGame, "Best ", "highScore", new Vector3(-12f, 9f, 0f));
		game.textInGameLastScore = VarText("inGameLastScore", uiController.inGame, "Last ", "lastScore", new Vector3(12f, 9f, 0f));
		uiController.postGame = Empty("postGame", ui, Vector3.zero);
		game.textPostGameLastScore = VarText("postGameLastScore", uiController.postGame, "Score ", "lastScore", new Vector3(0f, 2f, 0f));
		game.textPostGameHighScore = VarText("postGameHighScore", uiController.postGame, "Best ", "highScore", new Vector3(0f, 0f, 0f));
		game.textPostGameStats = VarText("postGameStats", uiController.postGame, "Games played ", "timesPlayed", new Vector3(0f, -2f, 0f));

		// This mute button has no parent, so it stays outside the UI hierarchy that
		// ScoreGame_UIController holds.
		GameObject muteButton = Empty("muteButton", null, new Vector3(14f, -9f, 0f));
		ScoreGame_MuteButton mute = muteButton.AddComponent<ScoreGame_MuteButton>();
		mute.sprite = Sprite("muteSprite", muteButton, "play");
		mute.muteSprite = "mute";
		mute.playSprite = "play";
		TweenAlpha fadeIn = mute.sprite.gameObject.AddComponent<TweenAlpha>();
		fadeIn.from = 0f;
		fadeIn.to = 1f;
		fadeIn.duration = 0.3f;
		TweenAlpha fadeOut = mute.sprite.gameObject.AddComponent<TweenAlpha>();
		// Group 1 keeps the fade-out out of TweenAlpha.Begin's reach. Being disabled, it runs only
		// when played.
		fadeOut.tweenGroup = 1;
		fadeOut.from = 1f;
		fadeOut.to = 0f;
		fadeOut.enabled = false;

		// The border spans 32 by 20 units around the origin, matching the camera's 20-unit view
		// height.
		Empty("border", null, Vector3.zero).AddComponent<Border>().size = new Vector3(32f, 20f, 50f);

		// The field of score tiles; the further from the ship's start, the harder.
		for (int x = -2; x <= 2; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				// The centre tile gets 1, (6, 0) gets 2, (12, 0) gets 3, and corners such as (12,
				// 6) get 1 + 2 + 1 = 4.
				int difficulty = Mathf.Min(4, 1 + Mathf.Abs(x) + Mathf.Abs(y));
				Tile(new Vector3(x * 6f, y * 6f, 0f), difficulty, textScore);
			}
		}
		return scene;
	}

	// Ship: the player's avatar, steered by the arrow keys.
	static EntityController Avatar(TextMesh textGameOver)
	{
		// The Player tag is what the enemy's pursuit, the follower and Program's status all look
		// up.
		GameObject ship = Body("ship", "Player", 1f);
		ScoreGame_Avatar avatar = ship.AddComponent<ScoreGame_Avatar>();
		avatar.model = Empty("model", ship, Vector3.zero);
		avatar.model.AddComponent<MeshRenderer>().material = Material("Diffuse", Color.white);
		Empty("trail", ship, Vector3.zero).AddComponent<TrailRenderer>().material = Material("Particles/Additive", Color.white);
		avatar.prefabTextGameOver = textGameOver;
		avatar.gameOverStrings = Strings("Game over", "Caught!", "Too slow");

		GameObject move = Empty("moveFromInput", ship, Vector3.zero);
		move.AddComponent<MoveBehaviour>();
		TargeterInputAbsolute input = move.AddComponent<TargeterInputAbsolute>();
		input.outputOrientationVector = OutputType.True;
		// Input motion is capped at speed 12 with force 60, three times the enemy's 4.
		Propulsion(move, 12f);
		// This reads back the MoveBehaviour added on the moveFromInput child above.
		avatar.moveFromInput = move.GetComponent<MoveBehaviour>();
		return ship.GetComponent<EntityController>();
	}

	// Enemy: pursues the ship, and backs off from its partner while far from the ship.
	static EntityController BeamEnemy()
	{
		// The enemy's box is 2 units wide, twice the ship's.
		GameObject body = Body("beamEnemy", "Enemy", 2f);
		ScoreGame_BeamEnemy enemy = body.AddComponent<ScoreGame_BeamEnemy>();
		enemy.collisionSound = AudioClip.Blank("enemyCollision", 0.5f);
		// The pan curve maps 0 to 0 and 1 to 1 in a straight line.
		enemy.collisionSoundPanLevelCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		GameObject particles = Prefab("collisionParticles");
		particles.AddComponent<ParticleEmitter>();
		enemy.collisionParticles = particles.transform;
		enemy.collisionGlow = Prefab("collisionGlow").transform;

		GameObject laser = Empty("laser", body, Vector3.zero);
		laser.AddComponent<LineRenderer>().material = Material("Particles/Additive", Color.red);
		laser.AddComponent<EntityComponent>().componentName = "laser";
		body.AddComponent<AudioSource>().clip = AudioClip.Blank("enemyHum", 3f);
		body.AddComponent<AmbientAudio>();

		// Each phase of a round has its own MoveBehaviour on its own child: pre-game, in-game and
		// post-game.
		GameObject preGame = Empty("movePreGame", body, Vector3.zero);
		enemy.movePreGame = preGame.AddComponent<MoveBehaviour>();
		Propulsion(preGame, 4f);

		GameObject inGame = Empty("moveInGame", body, Vector3.zero);
		enemy.moveInGame = inGame.AddComponent<MoveBehaviour>();
		// In a round, the enemy pursues whatever is tagged Player with weight 2, while a reversed
		// seek pushes it away from its partner.
		TargeterPursue pursue = inGame.AddComponent<TargeterPursue>();
		pursue.targeterName = "pursuePlayer";
		pursue.WeightBase = 2f;
		pursue.targetHelper.origin = TargetOrigin.Tag;
		pursue.targetHelper.targetTag = "Player";
		Seek(inGame, "fleeAlly", OutputType.Reversed);
		Propulsion(inGame, 4f);

		GameObject postGame = Empty("movePostGame", body, Vector3.zero);
		enemy.movePostGame = postGame.AddComponent<MoveBehaviour>();
		// After a round, both a seek toward and a reversed seek away from the same partner act on
		// one MoveBehaviour.
		Seek(postGame, "seekAlly", OutputType.True);
		Seek(postGame, "fleeAlly", OutputType.Reversed);
		return body.GetComponent<EntityController>();
	}

	// Follower: sits on the ship during a round, and wanders after it.
	static EntityController Follower()
	{
		// A size of 0 makes Body add no collider, and Untagged keeps the follower out of tag
		// lookups.
		GameObject body = Body("follower", "Untagged", 0f);
		ScoreGame_Follower follower = body.AddComponent<ScoreGame_Follower>();
		follower.targetTag = "Player";
		GameObject wander = Empty("movePostGame", body, Vector3.zero);
		follower.postGameMoveBehaviour = wander.AddComponent<MoveBehaviour>();
		wander.AddComponent<TargeterWander>().targeterName = "wander";
		Propulsion(wander, 4f);
		return body.GetComponent<EntityController>();
	}

	static void Tile(Vector3 position, int difficulty, TextMesh textScore)
	{
		GameObject tileObject = Empty("scoreTile", null, position);
		tileObject.AddComponent<MeshRenderer>().material = Material("Transparent/Diffuse", Color.green);
		BoxCollider trigger = tileObject.AddComponent<BoxCollider>();
		// The trigger covers the 2 by 2 tile face, matching the solid tile's 2 by 2 scale.
		trigger.size = new Vector3(2f, 2f, 1f);
		trigger.isTrigger = true;
		tileObject.AddComponent<EntityController>();
		ScoreGame_ScoreTile tile = tileObject.AddComponent<ScoreGame_ScoreTile>();
		tile.difficulty = difficulty;
		tile.prefabTextScoreChange = textScore;
		tile.audioCollect = AudioClip.Blank("collect", 0.4f);
		tile.audioCollectHighScore = AudioClip.Blank("collectHighScore", 0.8f);
		tile.audioAppear = AudioClip.Blank("appear", 0.3f);
		tile.solidTile = Empty("solidTile", tileObject, Vector3.zero);
		tile.solidTile.transform.localScale = new Vector3(2f, 2f, 0.2f);
		tile.solidTile.AddComponent<MeshRenderer>().material = Material("Diffuse", Color.grey);
		Effect.SetRendererAlpha(tileObject, 0f);
	}

	/// <summary>
	/// This builds a prefab with a Rigidbody of drag 1 and an EntityController. A box collider of
	/// the given edge length is added only when size is above 0.
	/// </summary>
	static GameObject Body(string name, string tag, float size)
	{
		GameObject body = Prefab(name);
		body.tag = tag;
		body.AddComponent<Rigidbody>().drag = 1f;
		if (size > 0f)
			body.AddComponent<BoxCollider>().size = Vector3.one * size;
		body.AddComponent<EntityController>();
		return body;
	}

	/// <summary>
	/// maxForce is always five times maxSpeed: 12 gives 60 and 4 gives 20.
	/// </summary>
	static void Propulsion(GameObject move, float maxSpeed)
	{
		PropulsionOmniForce propulsion = move.AddComponent<PropulsionOmniForce>();
		propulsion.useMaxSpeed = true;
		propulsion.maxSpeed = maxSpeed;
		propulsion.maxForce = maxSpeed * 5f;
	}

	/// <summary>
	/// The target is taken from the entity variable "partner" on this same entity, and direction
	/// says whether to head toward it or away.
	/// </summary>
	static void Seek(GameObject move, string name, OutputType direction)
	{
		TargeterSeek seek = move.AddComponent<TargeterSeek>();
		seek.targeterName = name;
		seek.outputDirection = direction;
		seek.targetHelper.origin = TargetOrigin.Variable;
		seek.targetHelper.variableHelper = new VariableHelper();
		seek.targetHelper.variableHelper.origin = TargetOrigin.This;
		seek.targetHelper.variableHelper.key = "partner";
	}

	/// <summary>
	/// The TimedDestroyer and the fade share fadeTime, so a text reaches alpha 0 as it is removed;
	/// textGameOver, for example, fades over 4 s.
	/// </summary>
	static TextMesh TextPrefab(string name, float fadeTime)
	{
		GameObject text = Prefab(name);
		text.AddComponent<MeshRenderer>().material = Material("GUI/Text Shader", Color.white);
		TextMesh textMesh = text.AddComponent<TextMesh>();
		TimedDestroyer destroyer = text.AddComponent<TimedDestroyer>();
		destroyer.useDefaultValue = true;
		destroyer.defaultValue = fadeTime;
		iTweenEvent fade = text.AddComponent<iTweenEvent>();
		fade.type = iTweenEvent.TweenType.FadeTo;
		fade.SetPreset("alpha", "0");
		// The invariant culture keeps a fractional time such as 0.5 written as "0.5" in the string
		// preset.
		fade.SetPreset("time", fadeTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
		return textMesh;
	}

	static GameObject Text(string name, GameObject parent, string text, Vector3 position)
	{
		GameObject textObject = Empty(name, parent, position);
		textObject.AddComponent<MeshRenderer>().material = Material("GUI/Text Shader", Color.white);
		textObject.AddComponent<TextMesh>().text = text;
		return textObject;
	}

	static GameObject VarText(string name, GameObject parent, string preString, string key, Vector3 position)
	{
		// The prefix is also the initial text, shown before the first value is filled in.
		GameObject textObject = Text(name, parent, preString, position);
		ScoreGame_TextFromVar fromVar = textObject.AddComponent<ScoreGame_TextFromVar>();
		// GetComponentInParent checks the parent itself and then its ancestors. None of mainMenu,
		// inGame or postGame has one, so the search reaches the controller.
		fromVar.variableHolder = parent.GetComponentInParent<EntityController>();
		fromVar.preString = preString;
		fromVar.variableKey = key;
		return textObject;
	}

	static UISprite Sprite(string name, GameObject parent, string spriteName)
	{
		UISprite sprite = Empty(name, parent, Vector3.zero).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	static UIButtonMessage Button(string name, GameObject parent, GameObject target, string functionName, Vector3 position)
	{
		UIButtonMessage button = Empty(name, parent, position).AddComponent<UIButtonMessage>();
		button.target = target;
		button.functionName = functionName;
		button.gameObject.AddComponent<UIButtonSound>().audioClip = AudioClip.Blank("click", 0.1f);
		return button;
	}

	static List<WeightedString> Strings(params string[] values)
	{
		List<WeightedString> strings = new List<WeightedString>();
		foreach (string value in values)
		{
			WeightedString entry = new WeightedString();
			entry.value = value;
			strings.Add(entry);
		}
		return strings;
	}

	/// <summary>
	/// Shaders such as Particles/Additive colour through _TintColor rather than _Color, so the
	/// colour is set on both where present.
	/// </summary>
	static Material Material(string shader, Color color)
	{
		Material material = new Material(Shader.Find(shader));
		material.color = color;
		if (material.HasProperty("_TintColor"))
			material.SetColor("_TintColor", color);
		return material;
	}

	/// <summary>
	/// Objects made here are handed to Host.Prefab, unlike the scene objects that Empty makes.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		Host.Prefab(prefab);
		return prefab;
	}

	static GameObject Empty(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		if (parent != null)
			child.transform.parent = parent.transform;
		// The local position is set after parenting, so it is relative to the parent. With no
		// parent it is the world position.
		child.transform.localPosition = localPosition;
		return child;
	}
}
