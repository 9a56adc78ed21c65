/*
 * Runs one play session as a hierarchical state machine: pre-game, in-game, post-game and main
 * menu, each with entry, exit and per-state actions, linked by trigger methods polled by the
 * StateMachine base. Shared game data lives in the entity's v dictionary (score, difficulty, time,
 * activeTile, tileFrequency, totals); score tiles read and write the same keys through the
 * GameController tag. During play, ActionInGameActive picks the active tile and lowers difficulty
 * as score grows, and a "gameOver" message moves play to post-game. Post-game folds the round into
 * the running totals and may persist them. ScoreGame_MatchGameState lets other objects test which
 * named states are in the "states" list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScoreGame_GameController : StateMachine
{
    private const string secretKey = "YOUR_SECRET_KEY";
	private const string addScoreURL = "http://scores.example/scoregame/addscore.php"; 
	private const string highscoreURL = "http://scores.example/scoregame/display.php";
    /// <summary>
    /// Static handle set in Start; score tiles read minScoreBeforeSpeedAdjust through it.
    /// </summary>
    public static ScoreGame_GameController a;
    /// <summary>
    /// When true, Start restores mute, volume and stats from PlayerPrefs and post-game writes the
    /// stats back; MuteOn, MuteOff and SetVolume write PlayerPrefs whatever this is set to.
    /// </summary>
    public bool savePlayerPrefs;
    public bool savePHP;
    public bool saveKongregate;
    public EntityController prefabSeeker;
    public GameObject textPreGameControls;
    public GameObject textInGameHighScore;
    public GameObject textInGameLastScore;
    public GameObject textPostGameHighScore;
    public GameObject textPostGameLastScore;
    public GameObject textPostGameStats;
    public GameObject textHighScoreTable;
    public GameObject textMainMenu;
    public GameObject objectCursorEffects;
    public GameObject objectScreenFlash;
    public Transform positionAvatar;
    public Transform positionBeamEnemy01;
    public Transform positionBeamEnemy02;
    public List<WeightedString> stringsBeatenHighScore;
    public bool muted;
    /// <summary>
    /// Once score exceeds this, each collected tile multiplies Time.timeScale by 1.01.
    /// </summary>
    public int minScoreBeforeSpeedAdjust = 15;
    public bool spawnEnemies = true;

    /// <summary>
    /// Volume chosen by the slider; AudioListener.volume takes this value whenever not muted.
    /// </summary>
    float volumeBase = 1.0f;
    /// <summary>
    /// Post-game fade factor, eased toward 0 each post-game frame and multiplied by volumeBase.
    /// </summary>
    float volumePostGame = 1.0f;

    /// <summary>
    /// Set by the "gameOver" message and polled by TriggerGameOver; cleared on each in-game entry.
    /// </summary>
    bool gameOver = false;    
    /// <summary>
    /// Stays false for the first 0.5 s of post-game, so movement input held at the moment of death
    /// cannot restart at once.
    /// </summary>
    bool useArrowKeysAsResetButton = false;
    /// <summary>
    /// Movement magnitude from the previous ReceivingInput call, used to detect the frame input
    /// starts.
    /// </summary>
    float inputMoveMag = 0.0f;

    // Use this for initialization
    void Start()
    {
        // Assigned first so that score tiles can reach this controller through
        // ScoreGame_GameController.a.
        Application.targetFrameRate = 60;

        a = this;

        // Builds the state graph: preGame is initial; a movement press starts play; the reset or
        // menu key returns in-game to preGame; post-game returns on reset or, after 0.5 s, any
        // movement press; the menu key or an "OpenMenu" message opens the menu, and "Resume" or
        // the menu key closes it.
        AddRootState("GameController", ActionGameControllerEntry, ActionGameControllerExit, ActionGameControllerActive);
        State stateWaitingToPressStart = rootState.AddState("preGame", ActionPreGameEntry, ActionPreGameExit, ActionPreGameActive);
        State stateInGame =  rootState.AddState("inGame", ActionInGameEntry, ActionInGameExit, ActionInGameActive);
        State stateFinishedGame = rootState.AddState("postGame", ActionPostGameEntry, ActionPostGameExit, ActionPostGameActive);
        State stateMainMenu = rootState.AddState("mainMenu", ActionMainMenuEntry, ActionMainMenuExit, ActionMainMenuActive);

        rootState.initialState = stateWaitingToPressStart;
        stateWaitingToPressStart.AddTransition(new Trigger(TriggerStartGame), null, stateInGame);
        stateWaitingToPressStart.AddTransition(new Trigger(TriggerMenuButton), ActionMenuButton, stateMainMenu);
        stateWaitingToPressStart.AddTransition(new Trigger(TriggerMenuKey), ActionMenuKey, stateMainMenu);
        stateInGame.AddTransition(new Trigger(TriggerReset), null, stateWaitingToPressStart);
        stateInGame.AddTransition(new Trigger(TriggerGameOver), null, stateFinishedGame);
        stateFinishedGame.AddTransition(new Trigger(TriggerReset), null, stateWaitingToPressStart);
        stateFinishedGame.AddTransition(new Trigger(TriggerArrowsResetKeyPressed), null, stateWaitingToPressStart);
        stateMainMenu.AddTransition(new Trigger(TriggerResumeButton), ActionResumeButton, stateWaitingToPressStart);
		stateMainMenu.AddTransition(new Trigger(TriggerMenuKey), ActionMenuKey, stateWaitingToPressStart);

        // Defaults are written before the PlayerPrefs restore below, so every key exists even when
        // savePlayerPrefs is false; minimumHighScore 1 means high-score effects need a stored best
        // of at least 1.
        entity.v["minimumHighScore"] = 1;
        entity.v["activeTile"] = null;
        entity.v["screenFlashBaseAlpha"] = 0.1f;
        entity.v["objectScreenFlash"] = objectScreenFlash;
        entity.v["stringsBeatenHighScore"] = stringsBeatenHighScore;
        entity.v["highScore"] = 0;
        entity.v["lastScore"] = 0;
        entity.v["totalScore"] = 0;
        entity.v["timesPlayed"] = 0;
        entity.v["totalTime"] = 0f;

        // When savePlayerPrefs is false, muted keeps its inspector value and AudioListener.volume
        // is not touched here.
        if (savePlayerPrefs)
        {
            if (PlayerPrefs.HasKey("muted"))
            {
                // MuteOn and MuteOff both write the "muted" key back, so the key always exists
                // after this block.
                if (PlayerPrefs.GetInt("muted") == 1)
                    MuteOn();
                else
                    MuteOff();
            }
            else
                MuteOff();

            Debug.Log ("restore playerprefs");
            if (PlayerPrefs.HasKey("volume"))
            {
                // Runs after the mute restore; SetVolume leaves the listener at 0 while muted and
                // only stores volumeBase.
                SetVolume(PlayerPrefs.GetFloat("volume"));
                Messenger<float>.Broadcast("SetVolumeSlider", PlayerPrefs.GetFloat("volume"));
                Debug.Log ("volume playerprefs");
            }

            if (PlayerPrefs.HasKey("highScore"))
                entity.v["highScore"] = PlayerPrefs.GetInt("highScore");
            else
                entity.v["highScore"] = 0;

            if (PlayerPrefs.HasKey("lastScore"))
                entity.v["lastScore"] = PlayerPrefs.GetInt("lastScore");
            else
                entity.v["lastScore"] = 0;

            if (PlayerPrefs.HasKey("totalScore"))
                entity.v["totalScore"] = PlayerPrefs.GetInt("totalScore");
            else
                entity.v["totalScore"] = 0;

            if (PlayerPrefs.HasKey("timesPlayed"))
                entity.v["timesPlayed"] = PlayerPrefs.GetInt("timesPlayed");
            else
                entity.v["timesPlayed"] = 0;

            if (PlayerPrefs.HasKey("totalTime"))
                entity.v["totalTime"] = PlayerPrefs.GetFloat("totalTime");
            else
                entity.v["totalTime"] = 0f;
        }
            
        // Controls text starts invisible; ControlsShow and FadeControlsIn bring it up.
        Effect.SetRendererAlpha(textPreGameControls, 0);
    }

    override public void OnEnable()
    {
        base.OnEnable();

        // Subscribes only while enabled, so a disabled controller ignores "MuteToggle".
        Messenger.AddListener("MuteToggle", this.MuteToggle);
    }

    override public void OnDisable()
    {
        base.OnDisable();

        Messenger.RemoveListener("MuteToggle", this.MuteToggle);
    }

    public void MuteToggle() 
    {
        if (muted)
            MuteOff();
        else
            MuteOn();
    }

    public void SliderVolume(float newSliderVolume)
    {
        SetVolume(newSliderVolume);
    }

    public void ActionGameControllerEntry()
    {
    }

    // should not activate
    void ActionGameControllerExit()
    {
    }

    /// <summary>
    /// Handles messages that apply in every substate, since the root state holds them all.
    /// </summary>
    void ActionGameControllerActive()
    {
        if (entity.HasMessage("muteToggle"))
        {
            if (muted)
                MuteOff();
            else
                MuteOn();
        }

        // quit - only works in standalone
        if (entity.HasMessage("Quit"))
        {
            // Application.Quit has no effect in the editor or web player, so those cases are
            // skipped.
            if (Application.isWebPlayer || Application.isEditor)
            {  } 
            else
                Application.Quit();
        }
    }

    void ActionMainMenuEntry()
    {
        Messenger.Broadcast("MainMenuShow");

        // Destroys the avatar and beam enemies so that none act behind the menu.
        ClearScene(true);
        objectCursorEffects.SetActive(true);

        Light cursorLight = objectCursorEffects.GetComponentInChildren<Light>();
        TrailRenderer cursorTrail = objectCursorEffects.GetComponentInChildren<TrailRenderer>();
        MeshRenderer cursorCircle = objectCursorEffects.GetComponentInChildren<MeshRenderer>();

        // The cursor light takes the trail's tint so that the two stay the same colour.
        cursorLight.color = cursorTrail.material.GetColor("_TintColor");

        // Tweens 50 to 0 over 0.6 s, calling UpdateCursorEffectCircle each step, so the circle's
        // inner radius shrinks to 0 and the ring closes inward.
        Hashtable args = new Hashtable();
        args.Add("onupdate", "UpdateCursorEffectCircle");
        args.Add("from", 50f);
        args.Add("to", 0f);
        args.Add("time", 0.6f);
        args.Add("easetype", iTween.EaseType.easeOutSine);
        iTween.ValueTo(gameObject, args);

        iTween.FadeFrom(cursorLight.gameObject, 0f, 0.5f);        
    }

    void ActionMainMenuExit()
    {
        Messenger.Broadcast("MainMenuHide");
        objectCursorEffects.SetActive(false);
    }

    void ActionMainMenuActive()
    {
    }

    public void ActionPreGameEntry()
    {
        // Collecting tiles past minScoreBeforeSpeedAdjust raises timeScale by 1% each time, so
        // each new round starts at normal speed.
        Time.timeScale = 1f;

        // Removes the previous round's actors before new ones are spawned at their start
        // positions.
        ClearScene(true);
        objectCursorEffects.SetActive(false);
        Effect.SetRendererAlpha(objectScreenFlash, 0);

        InstantiateAvatar();
        if (spawnEnemies)
        {
            InstantiateBeamEnemy("beamEnemy01", positionBeamEnemy01);
            // The second enemy is linked to the first, so this call must follow the one that
            // stored "beamEnemy01".
            InstantiateBeamEnemyPartner("beamEnemy01", "beamEnemy02", positionBeamEnemy02);
        }        
        Messenger.Broadcast("preGame", MessengerMode.DONT_REQUIRE_LISTENER);

        Messenger.Broadcast("MenuButtonShow");

        entity.SetVar("gameState", "preGame");

        // Resets score to 0, difficulty to 4 and time to 0 before play, so the in-game step logic
        // starts from a known base.
        ResetScore();
        entity.v["activeTile"] = null;

        // Controls are shown only while the best score is 0 or less, which in practice means
        // before any scoring game.
        if ((int)entity.v["highScore"] <= 0)
            BroadcastMessage("ControlsShow");
    }

    public void ActionPreGameExit()
    {
        Messenger.Broadcast("MenuButtonHide");
        
        // Cancels any pending Invoke on this behaviour, such as a late AllowArrowKeysAsResetButton
        // call.
        CancelInvoke();
        BroadcastMessage("ControlsHide");
    }

    void ActionPreGameActive()
    {
    }

    public void ActionInGameEntry()
    {
        // Listens only while in-game, so "gameOver" sent in other states never sets the flag;
        // ActionInGameExit removes it.
        Messenger.AddListener("gameOver", this.GameOver);
        gameOver = false;

        // In-game score display appears only once the best score is above minimumHighScore, that
        // is 2 or more.
        if ((int)entity.v["highScore"] > (int)entity.v["minimumHighScore"] && entity.v.ContainsKey("lastScore"))
            Messenger.Broadcast("InGameShow");
        Messenger.Broadcast("PostGameHideFast");

        // Restores full volume after the post-game fade had lowered it.
        if (!muted)
            AudioListener.volume = volumeBase;

        // tileFrequency starts at 1 each round; every activated tile adds 0.12 and the decay below
        // pulls it back.
        entity.v["tileFrequency"] = 1f;
        entity.v["timeSinceTile"] = 0f;        
    }

    public void ActionInGameExit()
    {
        Messenger.RemoveListener("gameOver", this.GameOver);
        Messenger.Broadcast("InGameHide");
    }

    public void ActionInGameActive()
    {
        // Tiles only begin after 2 s of play; from then on, any frame with no active tile picks a
        // new one.
        entity.v["time"] = (float)entity.v["time"] + Time.deltaTime;
        if ((float)entity.v["time"] > 2f && entity.v["activeTile"] == null)
            ActivateRandomTile();

        entity.v["timeSinceTile"] = (float)entity.v["timeSinceTile"] + Time.deltaTime;
        // Decays in proportion to its own size and the time since the last tile. Example: 1.24
        // with 5 s since the last tile at 60 fps loses 1.24 × 0.05 / 60 ≈ 0.001 per frame. The
        // guard keeps it from dropping below 1.
        if ((float)entity.v["tileFrequency"] > 1f)
        {
            float tileFrequency = (float)entity.v["tileFrequency"];
            tileFrequency = tileFrequency - ((tileFrequency * ((float)entity.v["timeSinceTile"]/100f)) * Time.deltaTime);
            entity.v["tileFrequency"] = tileFrequency;
        }

        // Difficulty only steps down as score rises: 4 from the start, 3 at score 5, 2 at 30, 1 at
        // 45. A lower value lets more tiles take part and allows tiles closer to the player.
        if ((int)entity.v["difficulty"] > 3 && (int)entity.v["score"] >= 5)
            entity.v["difficulty"] = 3;
        if ((int)entity.v["difficulty"] > 2 && (int)entity.v["score"] >= 30)
            entity.v["difficulty"] = 2;
        if ((int)entity.v["difficulty"] > 1 && (int)entity.v["score"] >= 45)
            entity.v["difficulty"] = 1;
    }

    public void ActionPostGameEntry()
    {
        // Undoes the in-game speed-up so that post-game effects and menus run at normal speed.
        Time.timeScale = 1f;

        iTween.FadeTo(objectScreenFlash, 0f, 1f);

        Messenger.Broadcast("PostGameShow");

        useArrowKeysAsResetButton = false;
        // After 0.5 s, movement input may also return to pre-game.
        Invoke("AllowArrowKeysAsResetButton", 0.5f);

        print ("PostGame OnEntry");

        // Example: score 12 with best 10 makes best and last 12, adds 12 to totalScore and this
        // round's time to totalTime, and adds 1 to timesPlayed.
        if ((int)entity.v["score"] > (int)entity.v["highScore"]) 
            entity.v["highScore"] = (int)entity.v["score"];
        entity.v["lastScore"] = (int)entity.v["score"];

        entity.v["totalScore"] = (int)entity.v["totalScore"] + (int)entity.v["score"];
        
        entity.v["timesPlayed"] = (int)entity.v["timesPlayed"] + 1;
        
        entity.v["totalTime"] = (float)entity.v["totalTime"] + (float)entity.v["time"];

        if (savePlayerPrefs)
        {
            PlayerPrefs.SetInt("highScore", (int)entity.v["highScore"]);
            PlayerPrefs.SetInt("lastScore", (int)entity.v["lastScore"]);
            PlayerPrefs.SetInt("totalScore", (int)entity.v["totalScore"]);
            PlayerPrefs.SetInt("timesPlayed", (int)entity.v["timesPlayed"]);
            PlayerPrefs.SetFloat("totalTime", (float)entity.v["totalTime"]);
        }

        if (saveKongregate)
        {
            // Kongregate receives this round's values; stat aggregation is left to the Kongregate
            // service.
            Kongregate.SubmitStat("highScore", (int)entity.v["score"]);    
            Kongregate.SubmitStat("totalScore", (int)entity.v["score"]);    
            Kongregate.SubmitStat("timesPlayed", 1);    
            Kongregate.SubmitStat("totalTime", Mathf.RoundToInt((float)entity.v["time"]));    
        }

        // Clearing the active tile makes each tile's TriggerTileDeactivated fire, so the lit tile
        // fades out.
        entity.v["activeTile"] = null;
        volumePostGame = 1.0f;
    }


    public void ActionPostGameExit()
    {
        Messenger.Broadcast("PostGameHide");
    }

    public void ActionPostGameActive()
    {
        float speed = 0.1f;
        // Eases volumePostGame toward 0 each frame, fading the game audio after death unless
        // muted.
        volumePostGame = iTween.FloatUpdate(volumePostGame, 0f, speed);
        if (!muted)
            AudioListener.volume = volumePostGame * volumeBase;
    }

    bool TriggerMenuKey()
    {
        if (MenuKeyPressed())
            return true;
        return false;
    }

    void ActionMenuKey()
    { 
    }

    bool TriggerMenuButton()
    {
        if (entity.HasMessage("OpenMenu"))
            return true;
        return false;
    }

    void ActionMenuButton()
    {
    }

    /// <summary>
    /// In-game, the menu key also counts as reset, so it returns to pre-game instead of opening the
    /// menu.
    /// </summary>
    public bool TriggerReset()
    {
        if (ResetKeyPressed () || MenuKeyPressed())
            return true;
        return false;
    }

    public bool TriggerResumeButton()
    {
        if (entity.HasMessage("Resume"))
            return true;
        return false;
    }

    void ActionResumeButton()
    {
    }

    public bool TriggerGameOver()
    {
        return gameOver;
    }

    public bool TriggerStartGame()
    {
        if (ReceivingInput())
            return true;
        return false;
    }

    public void UpdateCursorEffectCircle(float newRadius)
    {
        BuildCircleMesh circleMesh = objectCursorEffects.GetComponentInChildren<BuildCircleMesh>(); 
        circleMesh.innerRadius = newRadius;
    }

    protected void ResetScore()
    {
         entity.SetVar("score", 0);
         // Difficulty starts at 4, the highest level used by the step-down logic in
         // ActionInGameActive.
         entity.v["difficulty"] = 4;
         entity.SetVar("time", 0f);
        entity.v["beatenHighScore"] = false;
    }

    bool ResetKeyPressed()
    {
        if (Input.GetAxis("Reset") > 0)
            return true;
        return false;
    }

    bool MenuKeyPressed()
    {
        if (Input.GetButtonDown("Menu"))
            return true;
        return false;
    }

    bool TriggerArrowsResetKeyPressed()
    {
        if (useArrowKeysAsResetButton && ReceivingInput())
            return true;
        return false;
    }

    bool TestKeyPressed()
    {
        if (Input.GetButtonDown("Test"))
            return true;
        return false;
    }

    void GameOver()
    {
        gameOver = true;
    }

    void AllowArrowKeysAsResetButton()
    {
        useArrowKeysAsResetButton = true;
    }

    /// <summary>
    /// Edge detection: true only on the call where raw movement magnitude goes from 0 to non-zero.
    /// Holding a direction yields true once, and each call updates the stored magnitude, so an
    /// extra call in the same frame would use up the edge.
    /// </summary>
    bool ReceivingInput()
    {
        bool receivedInput = false;

        float newInputMag = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0f).magnitude;

        if (inputMoveMag == 0f && newInputMag != 0f)
            receivedInput = true;
        
        inputMoveMag = newInputMag;

        return receivedInput;
    }

    void InstantiateAvatar()
    {
        EntityController avatarNew = Effect.InstantiateEntity(Assets.a.avatar, positionAvatar.position);
        entity.SetVar("avatar", avatarNew);
        // The follower is kept between rounds because ClearScene does not destroy it; a new one is
        // made only if none is stored.
        EntityController avatarFollowerNew = (EntityController)entity.GetVar("avatarFollower");
        if(avatarFollowerNew == null)
        {
            avatarFollowerNew = Effect.InstantiateEntity(Assets.a.follower, positionAvatar.position);
            entity.SetVar("avatarFollower", avatarFollowerNew);
        }        
    }

    EntityController InstantiateBeamEnemy(string key, Transform location)
    {
        // Stores the new enemy under key so that ClearScene and the partner link can find it.
        EntityController beamEnemyNew = Effect.InstantiateEntity(Assets.a.beamEnemy, location.position, false);
        entity.SetVar(key, beamEnemyNew);
        return beamEnemyNew;
    }

    /// <summary>
    /// Each of the pair gets the other's transform as "partner"; firstKey must already hold an
    /// enemy, or the cast fails.
    /// </summary>
    EntityController InstantiateBeamEnemyPartner(string firstKey, string secondKey, Transform position)
    {
        EntityController beamEnemyNew = InstantiateBeamEnemy(secondKey, position);
        ((EntityController)entity.v[firstKey]).v["partner"] = ((EntityController)entity.v[secondKey]).transform;
        ((EntityController)entity.v[secondKey]).v["partner"] = ((EntityController)entity.v[firstKey]).transform;
        return beamEnemyNew;
    }

    /// <summary>
    /// explode only decides whether the avatar plays its death effect; enemies always get OnDeath
    /// before being destroyed.
    /// </summary>
    void ClearScene(bool explode)
    {
        EntityController avatar = (EntityController)entity.GetVar("avatar");
        EntityController beamEnemy = (EntityController)entity.GetVar("beamEnemy01");
        EntityController beamEnemyB = (EntityController)entity.GetVar("beamEnemy02");
        EntityController beam = (EntityController)entity.GetVar("beam");

        if (avatar != null)
        {
            if (explode)
                avatar.SendMessage("VisualEffectDeath");
            Destroy(avatar.gameObject);
        }

        if (beamEnemy != null)
        {
            beamEnemy.SendMessage("OnDeath");
            Destroy(beamEnemy.gameObject);
        }

        if (beamEnemyB != null)
        {
            beamEnemyB.SendMessage("OnDeath");
            Destroy(beamEnemyB.gameObject);
        }

        if (beam != null)
            Destroy(beam.gameObject);
    }

    /// <summary>
    /// Tries up to 70 random tiles and keeps one only if it is farther than 12 − difficulty from
    /// the player (more than 8 units at difficulty 4, more than 11 at 1) and its own difficulty is
    /// at least the current one. If none passes, activeTile stays null and the next in-game frame
    /// tries again.
    /// </summary>
    void ActivateRandomTile()
    {
        EntityController player = EntityController.FindWithTag("Player");

        int safetyCounter = 0;
        do
        {
            int randomNumber = UnityEngine.Random.Range(0, ScoreGame_ScoreTile.list.Count);
            ScoreGame_ScoreTile tile = ScoreGame_ScoreTile.list[randomNumber];

            float distance = (player.transform.position - tile.transform.position).magnitude;

            if (distance > 12 - (int)entity.v["difficulty"] && tile.difficulty >= (int)entity.v["difficulty"])
                ActivateTile(tile);

            safetyCounter = safetyCounter + 1;
        } while (entity.v["activeTile"] == null && safetyCounter < 70);
    }

    /// <summary>
    /// Each activation raises tileFrequency by 0.12 and restarts the decay timer; tiles watch
    /// activeTile to switch themselves on.
    /// </summary>
    void ActivateTile(ScoreGame_ScoreTile tile)
    {
        entity.v["activeTile"] = tile;
        entity.v["tileFrequency"] = (float)entity.v["tileFrequency"] + 0.12f;
        entity.v["timeSinceTile"] = 0f;
    }

    /// <summary>
    /// Fades the controls text up to alpha 0.2 over 6 s through the _TintColor shader property.
    /// </summary>
    void FadeControlsIn()
    {
        Hashtable args = new Hashtable();
        args["alpha"] = 0.2f;
        args["time"] = 6f;
        args["namedcolorvalue"] = iTween.NamedValueColor._TintColor;
        iTween.FadeTo(textPreGameControls, args);
    }

    void FadeControlsOut()
    {
        Hashtable args = new Hashtable();
        args["alpha"] = 0f;
        args["time"] = 0.5f;
        args["namedcolorvalue"] = iTween.NamedValueColor._TintColor;
        iTween.FadeTo(textPreGameControls, args);
    }

    /// <summary>
    /// Stores the mute state in PlayerPrefs and broadcasts it so that UI toggles match.
    /// </summary>
    public void MuteOn()
    {
        AudioListener.volume = 0;
        muted = true;

        PlayerPrefs.SetInt("muted", 1);

        Messenger.Broadcast("MutedTrue");
    }

    public void MuteOff()
    {
        // Sets the post-game factor to volumeBase, so unmuting during post-game resumes the fade
        // from that value.
        volumePostGame = volumeBase;
        AudioListener.volume = volumeBase;
        muted = false;

        PlayerPrefs.SetInt("muted", 0);

        Messenger.Broadcast("MutedFalse");
    }

    /// <summary>
    /// Called on start-up restore and by the slider; while muted, the value is only stored and is
    /// applied on the next MuteOff or in-game entry.
    /// </summary>
    public void SetVolume(float newVolume)
    {
        volumeBase = newVolume;
        if (!muted)
            AudioListener.volume = volumeBase;

        PlayerPrefs.SetFloat("volume", volumeBase);
    }
}

/// <summary>
/// Each method reads the "states" list from the entity tagged GameController and checks for a state
/// name used in ScoreGame_GameController.Start; this fails if no such entity or list exists.
/// </summary>
public static class ScoreGame_MatchGameState
{
    public static bool TriggerInGame()
    {
        if (((List<string>)EntityController.FindWithTag("GameController").v["states"]).Contains("inGame"))
            return true;
        return false;
    }

    public static bool TriggerPreGame()
    {
        if (((List<string>)EntityController.FindWithTag("GameController").v["states"]).Contains("preGame"))
            return true;
        return false;
    }        

    public static bool TriggerPostGame()
    {
        if (((List<string>)EntityController.FindWithTag("GameController").v["states"]).Contains("postGame"))
            return true;
        return false;
    }

    public static bool TriggerMatch(string stateName)
    {
        if (((List<string>)EntityController.FindWithTag("GameController").v["states"]).Contains(stateName))
            return true;
        return false;
    }
}
