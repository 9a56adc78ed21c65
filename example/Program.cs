// The start: builds the game's scene on the engine stand-in and plays it from typed commands, one
// a line, printing the game's status after each.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Clear(Environment.TickCount);
		ScoreGameScene scene = ScoreGameScene.Build();
		Host.Frames(2);
		Console.WriteLine(Status(scene));

		string line;
		// The loop ends on Host.quitRequested, at the end of input (ReadLine gives null) or on
		// "exit"; blank lines are skipped without printing a status.
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
		{
			// Lower-casing makes the commands case-insensitive, and dropping empty entries lets
			// words be split by several spaces.
			string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "exit")
				break;
			// An unknown command or a bad volume prints the help line, and the status still
			// follows it.
			if (!Play(scene, words))
				Console.WriteLine("commands: left|right|up|down [frames], wait [frames], reset, menu, mute, volume V, openmenu, resume, quit, exit");
			Console.WriteLine(Status(scene));
		}
	}

	static bool Play(ScoreGameScene scene, string[] words)
	{
		// The second word sets the frame count, and 30 is used when it is missing or not a whole
		// number: "left 10" gives 10, while "left" or "left x" gives 30.
		int frames = words.Length > 1 && int.TryParse(words[1], out frames) ? frames : 30;
		switch (words[0])
		{
			case "left": Hold("Horizontal", -1f, frames); break;
			case "right": Hold("Horizontal", 1f, frames); break;
			case "up": Hold("Vertical", 1f, frames); break;
			case "down": Hold("Vertical", -1f, frames); break;
			// With any second word, frames is used, so "wait 5" runs 5 frames and "wait x" runs
			// 30. With no second word it runs 60.
			case "wait": Host.Frames(words.Length > 1 ? frames : 60); break;
			case "reset": Hold("Reset", 1f, 1); break;
			case "menu": Press("Menu"); break;
			case "mute": Press("Mute"); break;
			case "volume":
				float volume;
				// The invariant culture makes "0.5" parse the same on every locale. A missing or
				// unparsable value returns false, which prints the help line.
				if (words.Length < 2 || !float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out volume))
					return false;
				// The slider clamps the value to 0..1. Only a changed value sends SliderVolume
				// with the float to the game controller, as wired in ScoreGameScene.Build.
				scene.volumeSlider.sliderValue = volume;
				Host.Frame();
				break;
			case "openmenu": Click(scene, "OpenMenu"); break;
			case "resume": Click(scene, "Resume"); break;
			case "quit": Click(scene, "Quit"); break;
			default: return false;
		}
		return true;
	}

	/// <summary>
	/// The axis is held for the given frames and then zeroed for one more frame, so the release is
	/// also seen before the status is read.
	/// </summary>
	static void Hold(string axis, float value, int frames)
	{
		Input.SetAxis(axis, value);
		Host.Frames(frames);
		Input.SetAxis(axis, 0f);
		Host.Frame();
	}

	/// <summary>
	/// The button is down for exactly one frame and up for the next.
	/// </summary>
	static void Press(string button)
	{
		Input.SetButton(button, true);
		Host.Frame();
		Input.SetButton(button, false);
		Host.Frame();
	}

	// A menu button hands its message to the game controller entity for the next frame.
	static void Click(ScoreGameScene scene, string message)
	{
		scene.gameController.AddMessage(message);
		Host.Frame();
	}

	public static string Status(ScoreGameScene scene)
	{
		EntityController game = scene.gameController;
		ScoreGame_ScoreTile tile = game.GetVar("activeTile") as ScoreGame_ScoreTile;
		GameObject ship = GameObject.FindWithTag("Player");
		List<string> texts = new List<string>();
		foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Renderer renderer = text.GetComponent<Renderer>();
			// A text counts as shown only when it is active, not empty, and its renderer's
			// material alpha is above 0.01. This drops texts that have been faded out to alpha 0.
			if (text.gameObject.activeInHierarchy && text.text != "" && renderer != null && renderer.material.color.a > 0.01f)
				texts.Add(text.text);
		}
		// The invariant culture keeps decimals written with a dot, e.g. volume 0.50 and ship (0.0,
		// -2.0).
		return string.Format(System.Globalization.CultureInfo.InvariantCulture,
			"[{0}] score {1} high {2} last {3} difficulty {4} | tile {5} | ship {6} | volume {7:0.00}{8} | texts: {9}",
			game.GetVar("state"), game.GetVar("score"), game.GetVar("highScore"), game.GetVar("lastScore"), game.GetVar("difficulty"),
			tile != null ? tile.difficulty + " at " + Position(tile.transform.position) : "none",
			ship != null ? Position(ship.transform.position) : "none",
			AudioListener.volume, scene.game.muted ? " muted" : "", string.Join(" / ", texts));
	}

	static string Position(Vector3 position)
	{
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", position.x, position.y);
	}
}
