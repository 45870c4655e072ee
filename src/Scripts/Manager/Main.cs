using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent manager that survives scene loads and drives navigation. Per-scene setup runs from
/// OnSceneLoaded, and the fields here carry state from one scene to the next.
/// </summary>
public class Main : MonoBehaviour {

    //---
    //--- properties
    //---
    private static WorldsEnum _selectedWorldName;   // The world the player selected

    private GameObject _levelSelectorObject;    // Level selector for the scene(world) menu
    private LevelSelector _levelSelectorScript;
    private Level _selectedLevel;   // Level selected from the menu, currently being played 
    private List<RacersEnum> _rankedRacers = new List<RacersEnum>(); // The final ranking of the racers for the results screen

    /// <summary>
    /// Zero means the level was never completed before this race. It tells a first completion,
    /// which can trigger the new-episode popup, from an improvement, which shows the stamp.
    /// </summary>
    private int _selectedLevelPreviousRating;  // The rating the level had before this race, used for "new best score" animation

    // the race world in scene "sceneGame"
    private GameObject _worldObject;
    private World _worldScript;

    // the podium world in scene "scenePodium"
    private GameObject _worldPodiumObject;
    private WorldPodium _worldPodiumScript;
    private GameObject _highScoreStampObject;

    private CrashDummyStatesEnum _crashDummyEndRaceState;

    public Texture2D CustomCursorTexture;

    //
    //--- unity events
    //
    private void Awake() {
        // dont destroy this gameobject in new scenes
        DontDestroyOnLoad(transform.gameObject);
        // set OnSceneLoaded as a listener for the sceneLoaded event
        SceneManager.sceneLoaded += OnSceneLoaded;
    }


    private void SetCustomCursor() {
        Cursor.SetCursor(CustomCursorTexture, new Vector2(15, 15), CursorMode.Auto);
    }

    /// <summary>
    /// The starting scene only hosts this object. Loading sceneMain replaces it, while
    /// DontDestroyOnLoad keeps Main alive.
    /// </summary>
    private void Start() {
        // jump to menu scene
        SceneManager.LoadScene("sceneMain");
    }

    private void Update() {
        // Back key: Android back OR ESC on PC
        if (Input.GetKeyDown(KeyCode.Escape)){
            OnBackButton();
        }
    }

    /// <summary>
    /// sceneLoaded is static, so without this it would keep calling into a destroyed object.
    /// </summary>
    private void OnDestroy() {
        // unbind the sceneLoaded event to Main on this object's death
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    //
    //--- Events
    //
    public void OnRaceButton() {
        // The race button was selected from the first screen
        SceneManager.LoadScene("sceneWorlds"); // The scene showing all of the available worlds
    }

    // When browsing and clicking on an world in the map
    public void ChangeSelectedWorld(WorldsEnum aWorldName) {
        _selectedWorldName = aWorldName;
    }

    public void OnWorldButton(WorldsEnum aWorldName) {
        _selectedWorldName = aWorldName;
        // The scene name comes from the enum value name. Example: stadium loads
        // "sceneWorldMenu_stadium", so scene names must match the enum names exactly.
        SceneManager.LoadScene("sceneWorldMenu_"+ _selectedWorldName.ToString());
    }

    public void OnLevelSelectionButton() {
        // When a level replay or next were selected, so we go back to level selection screen
        SceneManager.LoadScene("sceneWorldMenu_" + _selectedWorldName.ToString());
    }

    public void OnReplayLevelButton() {
        LoadLevel(_selectedLevel, true);   // true == force skipping tutorial because we don't want the player to see the full tutorial again
    }

    public void OnLevelSelected(Level aLevel) {
        GameObject.Find("MusicPlayer").GetComponent<AudioSource>().Stop();

        LoadLevel(aLevel);
    }

    private void LoadLevel(Level aLevel, bool aSkipTutorial = false) {
        _selectedLevel = aLevel;

        // aSkipTutorial wins over any tutorial the level has. The tutorial scene is "scene" plus
        // the enum name, e.g. "sceneTutorial_HowToPlay", which the prefix test in OnBackButton
        // relies on.
        if (_selectedLevel.GetTutorial() == TutorialsEnum.Tutorial_None || aSkipTutorial) {
            SceneManager.LoadScene("sceneCountdown");   // no tutorial to show
        }
        else {
            // the level has a tutorial, so show the one we are told to by the level script
            SceneManager.LoadScene("scene" + aLevel.GetTutorial().ToString());  // play tutorial... after it's done it'll jump to sceneCountdown, and then to sceneGame
        }
    }

    // From the Podium, when the only option is to go to the next greyed out level
    public void OnNextLevelButton() {
        // get the game's current levels
        GameData gameData = GameObject.Find("GameData").GetComponent<GameData>();
        Level[] levels = gameData.GameLevels;

        // go to next level
        for (int i = 0; i < levels.Length; i++) {     // find currently selected level	
            // Compares references, so _selectedLevel must be one of the GameLevels instances.
            if (levels[i] == _selectedLevel) {	
                _selectedLevel = levels[i+1];	// because this level is now complete, we can select the next one
                _selectedWorldName = _selectedLevel.GetWorld();
                break;	
            }	
        }

        // what is the availability of this episode?
        if (gameData.GetEpisodeAvailability(_selectedWorldName) == EpisodeAvailabilityEnum.unlocked) {
            // If the episode is neither unlocked nor for purchase, neither branch runs and the
            // podium stays on screen.
            LoadLevel(_selectedLevel);
        }
        else if (gameData.GetEpisodeAvailability(_selectedWorldName) == EpisodeAvailabilityEnum.purchase) {
            SceneManager.LoadScene("sceneMain");    // go to main screen, where the player will select the episode to buy
        }
    }

    private void OnSceneLoaded(Scene aLoadedScene, LoadSceneMode aMode) {
        // Only the game, podium and options scenes need setup. The other cases are deliberate
        // no-ops.
        switch (aLoadedScene.name) {
            case "sceneLoading":
                break;

            case "sceneMain":
                // start music player at main menu if its not already playing
                if (!GameObject.Find("MusicPlayer").GetComponent<AudioSource>().isPlaying) {
                    GameObject.Find("MusicPlayer").GetComponent<AudioSource>().Play();
                }
                break;

            case "sceneWorlds":
                break;

            case "sceneWorldMenu_stadium":
            case "sceneWorldMenu_city":
            case "sceneWorldMenu_forest":
            case "sceneWorldMenu_mines":
                break;

            case "sceneGame":
                SetUpGameScene();
                break;

            case "scenePodium":
                SetUpPodiumScene();
                break;

            case "sceneOptions":
                SetUpOptionsMenu();
            break;

            default:
                break;
        }
    }

    public void OnBackButton() {
        string sceneName = SceneManager.GetActiveScene().name;
        // Checked before the switch because each tutorial has its own scene name.
        if (sceneName.StartsWith("sceneTutorial_")) {
            OnLevelSelectionButton();
            return;
        }

        switch(sceneName) {
            case "sceneLoading":
            break;

            // backs during the race are handled by the world
            case "sceneGame":
                // The race decides for itself what back means, so the message is forwarded to
                // World.
                _worldScript.SendMessage("OnBackButton");
                break;

            case "sceneMain":
                Application.Quit();
                break;

            // back returns to the main menu from these scenes
            case "sceneCountdown":
            case "sceneOptions":
            case "scenePodium":
            case "sceneTutorials":
            case "sceneWorldMenu_stadium":
            case "sceneWorldMenu_city":
            case "sceneWorldMenu_forest":
            case "sceneWorldMenu_mines":
                SceneManager.LoadScene("sceneMain");
                break;

            default:
            break;
        }
    }

    public void OnUnlockButton() {
        GameObject.Find("GameData").GetComponent<GameData>().CheatUnlockGameContent();
    }

    public void OnTutorialNext() {
        GameObject.Find("GameData").GetComponent<GameData>().SetTutorialAsAvailable(_selectedLevel.GetTutorial());
        SceneManager.LoadScene("sceneCountdown");   // tutorial done, start playing
    }

    // Next in a tutorial: over the tutorials menu or the paused race it closes, before a level it starts the level
    public void OnTutorialNextButton() {
        // Tutorials opened over the tutorials menu or a running race are closed by unloading.
        // Otherwise the tutorial precedes a level, which then starts.
        if (SceneManager.GetSceneByName("sceneTutorials").isLoaded || SceneManager.GetSceneByName("sceneGame").isLoaded) {
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
            if (SceneManager.GetSceneByName("sceneTutorials").isLoaded) {
                // Music restarts only when returning to the tutorials menu.
                GameObject.Find("MusicPlayer").GetComponent<AudioSource>().Play();
            }
        }
        else {
            OnTutorialNext();
        }
    }

    //
    //--- Scene Setup
    //
    private void SetUpGameScene() {        
        // Keeps 2048 world units across the screen width. Orthographic size is half the visible
        // height. Example: on 1920x1080, 2048 / 1920 * 1080 / 2 = 576. The 2048f literal keeps the
        // division from truncating to an integer.
        Camera.main.orthographicSize = 2048f / Screen.width * Screen.height / 2;    // the game was built to show the world at its full width (2048), then the correct height according to the device

        GameObject.Find("SceneFadeInOut").GetComponent<SceneFadeInOut>().StartFadeIn(0.5f);
        _worldObject = GameObject.Find("World");
        _worldScript = _worldObject.GetComponent<World>();
        // _selectedLevel was set by LoadLevel before any scene change.
        _worldScript.Initialize(_selectedLevel);
    }

    // both scene "sceneGame" and "scenePodium" SceneFadeInOut call this when they finish "fadein"
    public void OnFadeInCompleted() {
        // Both scenes share this callback, so the active scene name decides which setup continues.
        if (SceneManager.GetActiveScene().name == "sceneGame") {
            _worldScript.SetUpButtonPanels();
        }

        if (SceneManager.GetActiveScene().name == "scenePodium") {
            _worldPodiumScript.PositionButtons();
            StartCoroutine(Coroutine_WaitAndStartPodiumFeedback(0.3f));  // wait a bit during the audio sting before continuing to the podium feedback
        }
    }

    //
    //---Race Screen
    //
    public void OnRaceEnding() {
        // save the final racers ranking to show during the podium
        _rankedRacers.Clear();
        // Stored as names because the racer objects are destroyed with sceneGame when the podium
        // loads.
        List<GameObject> racersInRacerRanking = _worldScript.GetRankedRacers();
        for (int i = 0; i < racersInRacerRanking.Count; ++i) {
            _rankedRacers.Add(racersInRacerRanking[i].GetComponent<Racer>().GetName());
        }

        GameObject.Find("SceneFadeInOut").GetComponent<SceneFadeInOut>().StartFadeOut(1.0f, _worldObject.GetComponent<AudioSource>());
    }

    public void OnFadeOutCompleted() {
        // Must be read before scenePodium loads, while the race World still exists.
        _crashDummyEndRaceState = _worldScript.GetCrashDummyState();

        // we are at the end of the race, show the racer podium and description screen
        SceneManager.LoadScene("scenePodium");
    }

    //
    //---Podium Screen
    //
    private void SetUpPodiumScene() {
        Camera.main.orthographicSize = 2048f / Screen.width * Screen.height / 2;    // the game was built to show the world at its full width (2048), then the correct height according to the device

        GameObject.Find("SceneFadeInOut").GetComponent<SceneFadeInOut>().StartFadeIn(1f);
        _worldPodiumObject = GameObject.Find("World");
        _worldPodiumScript = _worldPodiumObject.GetComponent<WorldPodium>();
        _worldPodiumScript.Initialize(_selectedLevel, _rankedRacers, _crashDummyEndRaceState);
        // Buttons stay hidden until SetPodiumEnding decides which ones to show.
        _worldPodiumScript.ShowButtonsPanel(false, false);
        _highScoreStampObject = GameObject.Find("HighScoreStamp");
        _highScoreStampObject.GetComponent<Image>().enabled = false;    // hide high score stamp for new best score
    }

    public static WorldsEnum GetSelectedWorldName() {
        return _selectedWorldName;
    }

    //
    //--- Podium Feedback: The race was won, give feedback, starting to calculate points earned
    //
    private IEnumerator Coroutine_WaitAndStartPodiumFeedback(float aDuration) {
        // during this duration the audio sting will be playing apart from any other audio clip
        yield return new WaitForSeconds(aDuration);

        // after the sting is done, start giving feedback on scoring
        _worldPodiumScript.GiveFeedback();
    }

    //
    //--- Podium Feedback Done: All messages are done, and score is calculated, now we should see the results
    //
    public void OnPodiumFeedbackDone(EndRaceAchievementFlags aAchievementFlags) {
        GameObject.Find("GameData").SendMessage("OnUpdateEndRaceAchievements", aAchievementFlags);

        // Read before CheckAndSetBestScore, which may overwrite the rating.
        _selectedLevelPreviousRating = _selectedLevel.GetStarRating();
        if (_selectedLevel.CheckAndSetBestScore(_worldPodiumScript.GetStars())) {
            GameObject.Find("GameData").SendMessage("OnUpdateStarRelatedAchievements", _selectedLevel);

            if (_selectedLevelPreviousRating != 0) {
                // NEW BEST SCORE!!
                // animate showing high score stamp on top of the stars
                _highScoreStampObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                _highScoreStampObject.GetComponent<Image>().enabled = true;
                _highScoreStampObject.GetComponent<AudioSource>().Play();
                // Scales the stamp from 0.1 to 1 over 0.4 s with elastic overshoot. When done, the
                // scale snaps back to exactly 1 and the ending runs as a new best score.
                LeanTween.value(_highScoreStampObject, OnHighScoreStampUpdate, 0.1f, 1.0f, 0.4f).setEase(LeanTweenType.easeOutElastic).setOnComplete(OnHighScoreStampDone);
            }
            else {
                SetPodiumEnding(false);
            }
        }
        else {
            SetPodiumEnding(false);
        }
    }

    private void OnHighScoreStampUpdate(float aScale) {
        _highScoreStampObject.transform.localScale = new Vector3(aScale, aScale, aScale);
    }

    private void OnHighScoreStampDone() {
        _highScoreStampObject.transform.localScale = new Vector3(1, 1, 1);
        SetPodiumEnding(true);
    }

    //
    //---Calculate buttons and exit options from podium
    //
    private void SetPodiumEnding(bool aIsNewBestScore = false) {
        _worldPodiumScript.PlayScoreJingle(aIsNewBestScore);

        // save analytics: race X stars
        GameData gameData = GameObject.Find("GameData").GetComponent<GameData>();
        // Indexed by the enum's integer value, so the string array order must follow the enum.
        string worldName = GlobalEnums.ValidWorldsEnumStrings[(int)_selectedWorldName];
        var dict = new Dictionary<string, object>();
        dict.Add("raceNumber", _selectedLevel.GetNumber());
        dict.Add("raceStarsThisTime", _worldPodiumScript.GetStars());
        dict.Add("raceStarRating", _selectedLevel.GetStarRating());
        dict.Add("episodeStar%SoFar", gameData.GetEpisodeStarCompletionPercentageUpToLevel(_selectedWorldName, _selectedLevel));
        UnityEngine.Analytics.Analytics.CustomEvent("Race Completed (" + worldName + ")", dict);

        // save analytics: race perfect
        if (_worldPodiumScript.GetStars() == _selectedLevel.GetStarPotential()) {
            dict = new Dictionary<string, object>();
            dict.Add("raceNumber", _selectedLevel.GetNumber());
            UnityEngine.Analytics.Analytics.CustomEvent("Perfect Race (" + worldName + ")", dict);
        }

        // While the popup path runs, no buttons are shown here. The popup leads on through
        // OnShowcaseNewWorld.
        if (CheckNewEpisodeUnlocking()) {
            // a new episode has been unlocked !! show popup / we are BUSY, dont continue
            return;
        }

        // A level with no rating keeps the progression flag off, unless cheats are active.
        if (_selectedLevel.GetStarRating() == 0 && !gameData.IsGameCheatActive()) {
            _worldPodiumScript.ShowButtonsPanel(true, false);
            return;
        }
        else if (_selectedLevel == gameData.GetLastLevelOfWorld(_selectedLevel.GetWorld())) {
            // check what the next episode is
            WorldsEnum nextWorld = gameData.GetNextWorld(_selectedLevel.GetWorld());

            // if there arent anymore episodes... just show the buttons
            if (nextWorld == WorldsEnum.NoWorlds) {
                _worldPodiumScript.ShowButtonsPanel(true, false);
                return;
            }
            else {
                switch (gameData.GetEpisodeAvailability(nextWorld)) {
                    case EpisodeAvailabilityEnum.unlocked:
                    case EpisodeAvailabilityEnum.purchase:
                        _worldPodiumScript.ShowButtonsPanel(true, true);
                        return;
                    // Locked falls through to the regular panel, so every availability here ends
                    // with the same buttons.
                    case EpisodeAvailabilityEnum.locked:
                    break;
                }
            }
        }

        // a regular podium, show level progression buttons
        _worldPodiumScript.ShowButtonsPanel(true, true);
    }

    //
    //---Unlock New Episode: If the level is the last one of its episode, display a special screen
    //
    private bool CheckNewEpisodeUnlocking() {
        GameData gameData = GameObject.Find("GameData").GetComponent<GameData>();

        // With cheats active the new-episode popup never appears.
        if (gameData.IsGameCheatActive()) {
            return false;
        }

        // is it the last race of the world?
        if (_selectedLevel == gameData.GetLastLevelOfWorld(_selectedLevel.GetWorld()) 
            // first time completing the level?
            && _selectedLevelPreviousRating == 0 && _selectedLevel.GetStarRating() > 0) {
            // Reaching here means the level went from a rating of 0 to above 0 in this race.
            WorldsEnum nextWorld = gameData.GetNextWorld(_selectedLevel.GetWorld());

            if (nextWorld != WorldsEnum.NoWorlds) {
                // check if this new world is a purchase or free trial
                if (gameData.GetEpisodeAcquisitionType(nextWorld) == EpisodeAcquisitionTypeEnum.trialOrPurchase
                    || gameData.DoesEpisodeNeedToBeBought(nextWorld)) {
                    // display a popup overlayed on top of the podium screen
                    ChangeSelectedWorld(nextWorld);
                    // Invoked by name, so the string must match the method name. Setting the world
                    // first means later navigation targets the new episode.
                    Invoke("NewWorldPopupDelayTimer", 1.5f);
                    return true;
                }
            }

        }

        // there's not a new world that needs popping up
        return false;
    }

    private void NewWorldPopupDelayTimer() {
        _worldPodiumScript.ShowWorldUnlockPopup(_selectedWorldName);
    }

    /// <summary>
    /// The world argument is not used. The player is always sent to the main screen.
    /// </summary>
    public void OnShowcaseNewWorld(WorldsEnum aWorld) {
        SceneManager.LoadScene("sceneMain");
        return;
    }

    //
    //---Handle ui adjustments for devices unusual dimensions
    //
    public static bool IsDeviceiPhoneX(bool aIsTutorialScreen = false) {
        return false;
    }

    // Applies specific design fixes to menu screens for the iPhone X
    private void SetUpOptionsMenu() {
        // Specific Aspect Ratio Fixes: iPhone X
        if (IsDeviceiPhoneX(false)) {
            GameObject canvasObject = GameObject.Find("Canvas");
            // This match value and the back button shift apply only on the iPhone X path.
            canvasObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.36f;

            // Shift back button
            GameObject backButton = GameObject.Find("BackButton");
            backButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(backButton.GetComponent<RectTransform>().anchoredPosition.x + MainMenuManager.K_IPHONEX_NAVBUTTON_SHIFT_X, backButton.GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

}
