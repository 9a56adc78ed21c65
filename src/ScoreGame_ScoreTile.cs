/*
 * Controls one collectible tile as a small state machine: disabled, inactive or active. It shares
 * the game data in the GameController entity's v dictionary. A tile turns active when the
 * controller names it as activeTile. When a Player touches it, it adds a point, clears activeTile,
 * plays high-score feedback and may speed up time. While in-game, a tile goes disabled if its
 * difficulty is below the current game difficulty. Visual changes run as iTween fades and scales.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreGame_ScoreTile : StateMachine {
    public TextMesh prefabTextScoreChange;
    public AudioClip audioCollect;
    public AudioClip audioCollectHighScore;
    public AudioClip audioAppear;
    public GameObject solidTile;
    public int difficulty;
	/// <summary>
	/// Static pool of live tiles that ScoreGame_GameController.ActivateRandomTile draws from.
	/// </summary>
	public static List<ScoreGame_ScoreTile> list;


	// Use this for initialization
	void Start () {
	    // The static list is shared by all tiles; each tile adds itself once on Start and leaves
	    // it when destroyed.
	    if(list == null)
			list = new List<ScoreGame_ScoreTile>();
		list.Add(this);
		
		AddRootState ("ScoreTile");
		
		// Starts inactive. Inactive goes to disabled in-game when this tile's difficulty is below
		// the game's, and disabled returns once pre-game, post-game or a lower game difficulty
		// allows it. Inactive becomes active when the controller points activeTile here; active
		// falls back when activeTile moves away or a Player collects it.
		State stateDisabled = rootState.AddState ("disabled", null, null, ActionDisabledActive);
		State stateInactive = rootState.AddState ("inactive");
		State stateActive = rootState.AddState ("active", ActionActiveEntry);

		rootState.initialState = stateInactive;
		stateDisabled.AddTransition(new Trigger(TriggerEnabled), ActionEnabled, stateInactive);
		stateInactive.AddTransition(new Trigger(TriggerDisabled), ActionDisabled, stateDisabled);
		stateInactive.AddTransition(new Trigger(TriggerTileActivated), null, stateActive);
		stateActive.AddTransition(new Trigger(TriggerTileDeactivated), ActionTileDeactivated, stateInactive);
		stateActive.AddTransition(new Trigger(TriggerCollected), ActionCollected, stateInactive);
	}

	/// <summary>
	/// Keeps the static list from holding destroyed tiles that ActivateRandomTile could still pick.
	/// </summary>
	void OnDestroy () {
		if(list != null)
			list.Remove(this);
	}

    public void ActionActiveEntry()
    {
        FadeOn();
        SoundEffectAppear();
    }

    public void ActionDisabledActive()
    { }

    public bool TriggerCollected()
    {
        TriggerEvent triggerEvent = TriggeredByTag("Player");
        
        if(triggerEvent != null) 
            return true;

        return false;
    }

    /// <summary>
    /// Clearing activeTile here lets the controller pick a new tile on the next in-game frame.
    /// </summary>
    public void ActionCollected()
    {
        EntityController gameController = EntityController.FindWithTag("GameController");
        gameController.v["score"] = (int)gameController.v["score"] + 1;
        gameController.v["activeTile"] = null;

        TextScoreChange();

        // The first tile that passes the stored best in a round gives the big flash. This needs a
        // best of at least minimumHighScore, so a first game against a best of 0 gets no flash.
        // The beatenHighScore flag then routes later tiles to the smaller flash branch.
        if ((int)gameController.v["score"] > (int)gameController.v["highScore"] && 
            (int)gameController.v["highScore"] >= (int)gameController.v["minimumHighScore"] &&
            !(bool)gameController.v["beatenHighScore"])
        {
            Effect.SetRendererAlpha((GameObject)gameController.v["objectScreenFlash"], 0.8f);
            Effect.ShowMesh(((GameObject)gameController.v["objectScreenFlash"]).transform, true);
            iTween.FadeTo((GameObject)gameController.v["objectScreenFlash"], (float)gameController.v["screenFlashBaseAlpha"], 2f);
            gameController.v["beatenHighScore"] = true;
            SoundEffectCollect(audioCollectHighScore); 
            TextEventReport((List<WeightedString>)gameController.v["stringsBeatenHighScore"]);
            FadeOffAlt();

        }
        else if (((bool)gameController.v["beatenHighScore"]))
        {
            // Later flashes grow with collecting pace. Example: a base of 0.1 with tileFrequency
            // 1.5 gives 0.1 + 0.225 = 0.325, then fades back over 1 s.
            float flashAlpha = (float)gameController.v["screenFlashBaseAlpha"] + ((float)gameController.v["tileFrequency"] * 0.15f);
            Effect.SetRendererAlpha((GameObject)gameController.v["objectScreenFlash"], flashAlpha);
            iTween.FadeTo((GameObject)gameController.v["objectScreenFlash"], (float)gameController.v["screenFlashBaseAlpha"], 1f);

            SoundEffectCollect(audioCollectHighScore);
            FadeOff(true);
        }
        else
        {
            SoundEffectCollect(audioCollect);
            FadeOff(true);
        }

        // With the default 15, the 16th and each later tile raise timeScale by 1%; at score 20
        // that is 1.01^5 ≈ 1.051 until the controller resets it.
        int minScore = ScoreGame_GameController.a.minScoreBeforeSpeedAdjust;
        if ((int)gameController.v["score"] > minScore)
            Time.timeScale *= 1.01f;
    }

    public bool TriggerEnabled()
    {
        EntityController gameController = EntityController.FindWithTag("GameController");
        // In pre-game and post-game every tile re-enables; in-game a tile enables once the falling
        // game difficulty reaches its own.
        if (ScoreGame_MatchGameState.TriggerPreGame() || ScoreGame_MatchGameState.TriggerPostGame() || difficulty >= (int)gameController.v["difficulty"])
            return true;

        return false;
    }

    public void ActionEnabled()
    {
		Hashtable tweenInactiveArgs = new Hashtable();
		tweenInactiveArgs["time"] = 2f;
		tweenInactiveArgs["easetype"] = iTween.EaseType.elastic;
		tweenInactiveArgs.Add("scale", new Vector3(2f, 2f, 0.2f));
		// Grows the solid tile back to full size (2, 2) with an elastic ease.
		iTween.ScaleTo(solidTile, tweenInactiveArgs);
    }

    public bool TriggerDisabled()
    {
        EntityController gameController = EntityController.FindWithTag("GameController");
        if (ScoreGame_MatchGameState.TriggerInGame() && difficulty < (int)gameController.v["difficulty"])
            return true;

        return false;
    }

    public void ActionDisabled()
    {
        EntityController gameController = EntityController.FindWithTag("GameController");

        // Shrinks more the farther the tile is below the game difficulty. Example: game 4 and tile
        // 2 give 2 − 0.2 − 0.25 = 1.55.
        int difficultyDifference = (int)gameController.v["difficulty"] - difficulty;

        float scale = 2f - (difficultyDifference * 0.1f) - 0.25f;

		Hashtable tweenInactiveArgs = new Hashtable();
		tweenInactiveArgs["time"] = 2f;
		tweenInactiveArgs.Add("scale", new Vector3(scale, scale, 0.2f));
		iTween.ScaleTo(solidTile, tweenInactiveArgs);
    }

    public bool TriggerTileActivated()
    {
        EntityController gameController = EntityController.FindWithTag("GameController");
		if (gameController.v["activeTile"] == this)
			return true;
		return false;
    }
    
    public bool TriggerTileDeactivated()
    {
        EntityController gameController = EntityController.FindWithTag("GameController");
        if(gameController.v["activeTile"] != this)
            return true;
        return false;
    }

    public void ActionTileDeactivated()
    {
        FadeOff(false);
    }

    void TurnOff()
    {
        Effect.ShowMesh(transform, false);
        iTween.FadeTo(gameObject, 0f, 0f);
    }

    void TurnOn()
    {
        Effect.ShowMesh(transform, true);
        iTween.FadeTo(gameObject, 0.75f, 0f);        
    }

    /// <summary>
    /// pulse snaps the tile to 1.1 scale first; then, after 0.1 s, it fades to alpha 0 and shrinks
    /// to 0.8, and ResetScale snaps it back to 1 so the next FadeOn starts from normal size.
    /// </summary>
    void FadeOff(bool pulse)
    {
        if (pulse)
            iTween.ScaleTo(gameObject, new Vector3(1.1f, 1.1f, 1f), 0f);

        Hashtable tweenArgs = new Hashtable();
        tweenArgs["alpha"] = 0f;
        tweenArgs["time"] = 0.34f;
        tweenArgs ["delay"] = 0.1f;
        iTween.FadeTo(gameObject, tweenArgs);
        tweenArgs.Clear();

        tweenArgs["scale"] = new Vector3(0.8f, 0.8f, 1);
        tweenArgs ["delay"] = 0.1f;
        tweenArgs["time"] = 0.35f;
        tweenArgs["easetype"] = iTween.EaseType.linear;
        tweenArgs["oncompletetarget"] = gameObject;
        tweenArgs["oncomplete"] = "ResetScale";
        iTween.ScaleTo(gameObject, tweenArgs);
    }

    /// <summary>
    /// Starts alpha above 1 for an extra-bright burst, then fades over 0.5 s while growing to 2×,
    /// and restores the scale when done.
    /// </summary>
    void FadeOffAlt()
    {
        Effect.SetRendererAlpha(gameObject, 1.5f);
        iTween.FadeTo(gameObject, 0f, 0.5f);

        Hashtable args = new Hashtable();
        args.Add ("scale", new Vector3(2f, 2f, 1));
        args.Add ("time", 0.6f);
        args.Add ("oncompletetarget", gameObject);
        args.Add ("oncomplete", "ResetScale");
        iTween.ScaleTo(gameObject, args);
    }

    public void ResetScale()
    {
        iTween.ScaleTo(gameObject, new Vector3(1f, 1f, 1), 0f);
    }

    /// <summary>
    /// Fades in to alpha 0.75 and grows from zero scale with the same elastic 1.5 s timing.
    /// </summary>
    void FadeOn()
    {
        Effect.ShowMesh(transform, true);
        Hashtable tweenArgs = new Hashtable();
        tweenArgs["alpha"] = 0.75f;
        tweenArgs.Add("time", 1.5f);
        tweenArgs["easetype"] = iTween.EaseType.elastic;
        iTween.FadeTo(gameObject, tweenArgs);
        tweenArgs.Remove("alpha");

        tweenArgs.Add("scale", new Vector3(0, 0, 0));
        iTween.ScaleFrom(gameObject, tweenArgs);
    }

    void SoundEffectCollect(AudioClip audioClip)
    {
        EntityController gameController = EntityController.FindWithTag("GameController");

        Hashtable args = new Hashtable();
        args.Add("position", entity.transform.position);
		// Pitch follows tileFrequency, so quicker collecting sounds higher, e.g. 1.36 after three
		// quick tiles.
		args.Add("pitch", (float)gameController.v["tileFrequency"]);
        args.Add("volume", 0.5f);
        Effect.SoundEffect(audioClip, args);
    }

	void SoundEffectAppear()
	{
		Hashtable args = new Hashtable();
        args.Add("position", entity.transform.position);
		Effect.SoundEffect(audioAppear, args);
	}

    void TextScoreChange()
    {
        EntityController gameController = EntityController.FindWithTag("GameController");
        Hashtable args = new Hashtable();
        args.Add("position", entity.transform.position);
        args.Add("text", string.Empty + (int)gameController.v["score"]);
        // Font shrinks as the number gets longer: 175 from 10 to 19, 150 from 20 up, and the
        // prefab default below 10.
        if ((int)gameController.v["score"] >= 20)
            args.Add("fontSize", 150);
        else if ((int)gameController.v["score"] >= 10)
            args.Add("fontSize", 175);
        Effect.InstantiateText(prefabTextScoreChange, args);
    }

    void TextEventReport(List<WeightedString> strings)
    {
        // Picks one phrase from the weighted list through WeightedString.GetRandom and shows it
        // 2.5 units below the tile.
        WeightedString entry = WeightedString.GetRandom(strings, 0.5f);
        TextEventReport(entry.value);
    }

    void TextEventReport(string text)
    {
        Hashtable args = new Hashtable();
        args.Add("position", entity.transform.position + new Vector3(0, -2.5f, 0));
        args.Add("text", text);

        Effect.InstantiateText(prefabTextScoreChange, args);
    }
}
