/*
 * Drives the end-of-race podium screen. Initialize builds the decor, caches UI objects by name,
 * hides the popups, sets up lighting, the podium, the star counter and the label, and records
 * which achievements the race earned. Button handlers play a click sound, wait in a coroutine
 * until it stops, then message the Main component on the Scripts object. GiveFeedback starts a
 * chain: the star banner slides in, the podium shoots stars, then the achievement flags go to
 * Main. Initialize must run before the other methods, since they use its cached references and
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WorldPodium : MonoBehaviour
{
    private const float K_EXCLAMATION_DURATION = 0.3f;
    /// <summary>
    /// Index 0 is the enabled look of the next-level button, index 1 its disabled look.
    /// </summary>
    public Sprite[] NextButtonSprites;

    private Level _level;
    private GameObject _decorObject;
    private Decor _decorScript;
    private GameObject _podiumObject;
    private Podium _podiumScript;
    private GameObject _starCounterObject;
    private StarCounter _starCounterScript;
    private GameObject _podiumButtonsPanel;
    private GameObject _levelsButton;
    private GameObject _replayButton;
    private GameObject _nextButton;

    private GameObject _levelLabelObject;

    private GameObject _backgroundMask;

    private GameObject _newWorldPopup;
    /// <summary>
    /// World kept from showing the unlock popup until its OK button passes it to Main.
    /// </summary>
    private WorldsEnum _newWorldUnlocked;

    private GameObject _lastPositionBonusPopup;
    private GameObject _crashBonusPopup;

    public AudioClip ScoreJingle_NoStar;
    public AudioClip ScoreJingle_BestScore;
    public AudioClip ScoreJingle_AllStars;


    /// <summary>
    /// Set in Initialize and sent to Main when the feedback chain ends.
    /// </summary>
    private EndRaceAchievementFlags _achievementFlags;

    /// <summary>
    /// aRankedRacers is in finishing order, winner first; SetEndRaceAchievements reads its first
    /// three and last entries, so it needs at least three racers.
    /// </summary>
    public void Initialize(Level aLevel, List<RacersEnum> aRankedRacers, CrashDummyStatesEnum aCrashDummyState)
    {

        if(Main.IsDeviceiPhoneX(false))
        {
            CanvasScaler _canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
            // The canvas reference is 2436 by 1125, and an orthographic size of 562.5, half of
            // 1125, shows 1125 world units vertically, so one unit matches one reference pixel.
            _canvasScaler.referenceResolution = new Vector2(2436, 1125);

            Camera _mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
            _mainCamera.orthographicSize = 562.5f;
        }

        _level = aLevel;

        // The decor prefab is loaded from Resources by the level's decor name; if no resource is
        // found, Load returns null and Instantiate throws.
        _decorObject = (GameObject)Instantiate(Resources.Load(_level.GetDecor()));

        if (Main.IsDeviceiPhoneX(false))
        {
            // Moves the decor 200 units left and leaves y unchanged.
            _decorObject.transform.position = new Vector2(_decorObject.transform.position.x - 200, _decorObject.transform.position.y);
        }

        _decorScript = _decorObject.GetComponent<Decor>();
        _decorScript.Initialize(_level, true);

        _podiumButtonsPanel = GameObject.Find("ButtonsPanel");
        _levelsButton = GameObject.Find("Button_Menu");
        _replayButton = GameObject.Find("Button_Replay");
        _nextButton = GameObject.Find("Button_NextLevel");

        _backgroundMask = GameObject.Find("BackgroundMask");
        // GameObject.Find returns only active objects, so the mask and each popup are found and
        // cached while active, then hidden; the Show methods turn them on again through these
        // references.
        _backgroundMask.SetActive(false);

        _newWorldPopup = GameObject.Find("NewWorldPopUp");
        _newWorldPopup.SetActive(false);
        _lastPositionBonusPopup = GameObject.Find("LastPositionBonusPopUp");
        _lastPositionBonusPopup.SetActive(false);
        _crashBonusPopup = GameObject.Find("CrashBonusPopUp");
        _crashBonusPopup.SetActive(false);

        // Lighting devices appear only when the ground's lighting is not sunlight; each tagged
        // light takes the ground's sprite and y position and keeps its own x.
        if (_decorObject.GetComponent<Decor>().Ground.AmbientLighting != Decor.DecorAmbientLighting.Sunlight)
        {
            GameObject.Find("LightingDevices").SetActive(true);

            GameObject[] _lightingDevices = GameObject.FindGameObjectsWithTag("tagPodiumLight");
            for (int i = 0; i < _lightingDevices.Count(); i++)
            {
                _lightingDevices[i].gameObject.GetComponent<SpriteRenderer>().sprite = _decorObject.GetComponent<Decor>().Ground.LightingDeviceSprite;
                _lightingDevices[i].gameObject.transform.position = new Vector2(_lightingDevices[i].gameObject.transform.position.x, _decorObject.GetComponent<Decor>().Ground.LightingDeviceY);
            }
        }
        else
        {
            GameObject.Find("LightingDevices").SetActive(false);
        }


        _podiumObject = GameObject.Find("Podium");
        _podiumScript = _podiumObject.GetComponent<Podium>();
        // The podium gets the finishing order, whether the level has a champion, and the crash
        // dummy's state.
        _podiumScript.SetRacers(aRankedRacers, aLevel.HasChampion(), aCrashDummyState);

        _starCounterObject = GameObject.Find("StarCounter");
        _starCounterScript = _starCounterObject.GetComponent<StarCounter>();
        // The counter is sized by the level's potential, which PlayScoreJingle also compares
        // against.
        _starCounterScript.Initialize(aLevel.GetStarPotential());

        _levelLabelObject = GameObject.Find("LevelLabel");
        _levelLabelObject.GetComponent<Text>().text = _level.GetLabel();

        SetEndRaceAchievements(aRankedRacers, aCrashDummyState);
    }

    /// <summary>
    /// Converts the decor's bottom edge from world y to viewport y (0 at the bottom, 1 at the top)
    /// and scales it by the canvas height. It then sets the panel's anchored y to half of that.
    /// Example: viewport 0.2 on a 1125-high canvas gives 225, so the panel y becomes 112.5.
    /// </summary>
    public void PositionButtons()
    {
        float decorBottomPosition = _decorScript.GetSceneBottomY(false);
        decorBottomPosition = Camera.main.WorldToViewportPoint(new Vector3(0,decorBottomPosition,0)).y;

        decorBottomPosition *= GameObject.Find("Canvas").GetComponent<RectTransform>().rect.height;

        float podiumTargetPosition = decorBottomPosition / 2;
        _podiumButtonsPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(_podiumButtonsPanel.GetComponent<RectTransform>().anchoredPosition.x, podiumTargetPosition);
    }

    /// <summary>
    /// When hiding, the next button's look and enabled state are left as they were; if the second
    /// argument is left out, showing the panel shows the next button disabled.
    /// </summary>
    public void ShowButtonsPanel(bool aShow, bool aNextButtonEnabled = false)
    {
        if (aShow)
        {
            if (aNextButtonEnabled)
            {
                _nextButton.GetComponent<Image>().sprite = NextButtonSprites[0];
                _nextButton.GetComponent<Button>().enabled = true;
            }
            else
            {
                _nextButton.GetComponent<Image>().sprite = NextButtonSprites[1];
                _nextButton.GetComponent<Button>().enabled = false;
            }
        }

        _podiumButtonsPanel.SetActive(aShow);
    }

    /// <summary>
    /// Main is messaged only after the click sound ends, so the sound plays in full first.
    /// </summary>
    public void OnLevelSelectionButton()
    {
        _levelsButton.GetComponent<AudioSource>().Play();
        StartCoroutine("WaitForEndOfLevelsButtonSound");
    }

    /// <summary>
    /// yield return false waits one frame, so the AudioSource is checked once each frame until it
    /// stops.
    /// </summary>
    IEnumerator WaitForEndOfLevelsButtonSound()
    {
        while (_levelsButton.GetComponent<AudioSource>().isPlaying == true)
        {
            yield return false;
        }

        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnLevelSelectionButton");
    }

    public void OnReplayLevelButton()
    {
        _replayButton.GetComponent<AudioSource>().Play();
        StartCoroutine("WaitForEndOfReplayButtonSound");
    }

    IEnumerator WaitForEndOfReplayButtonSound()
    {
        while (_replayButton.GetComponent<AudioSource>().isPlaying == true)
        {
            yield return false;
        }

        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnReplayLevelButton");
    }

    public void OnNextLevelButton()
    {
        _nextButton.GetComponent<AudioSource>().Play();

        StartCoroutine("WaitForEndOfNextButtonSound");
    }

    IEnumerator WaitForEndOfNextButtonSound()
    {
        while (_nextButton.GetComponent<AudioSource>().isPlaying == true)
        {
            yield return false;
        }

        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnNextLevelButton");
    }

    /// <summary>
    /// Slides the star counter to y 300 over 0.4 seconds with an exponential ease-out; when the
    /// slide ends, OnStarBannerSlidingDone asks the podium to shoot stars at it.
    /// </summary>
    public void GiveFeedback()
    {
        LeanTween.moveY(_starCounterObject, 300, 0.4f).setEase(LeanTweenType.easeOutExpo).setOnComplete(OnStarBannerSlidingDone);
        _starCounterObject.GetComponent<AudioSource>().Play();
    }

    void OnStarBannerSlidingDone()
    {
        _podiumScript.ShootStars(_starCounterObject);
    }

    /// <summary>
    /// Ends the feedback chain by sending the achievement flags to Main's OnPodiumFeedbackDone.
    /// </summary>
    void OnStarShootingDone()
    {
        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnPodiumFeedbackDone", _achievementFlags);
    }

    /// <summary>
    /// Checks in order: zero stars plays the no-star jingle, and a full score plays the all-stars
    /// jingle even when it is also a new best. Otherwise a new best plays its jingle, and any other
    /// result plays nothing. Example: 4 of 7 stars that is not a new best stays silent.
    /// </summary>
    public void PlayScoreJingle(bool aIsNewBestScore)
    {
        AudioSource _scoreJingleSource = GameObject.Find("ScoreJingle").GetComponent<AudioSource>();

        if(_starCounterScript.GetCount() == 0)
        {
            _scoreJingleSource.PlayOneShot(ScoreJingle_NoStar);
        }
        else if(_starCounterScript.GetCount() == _level.GetStarPotential())
        {
            _scoreJingleSource.PlayOneShot(ScoreJingle_AllStars);
        }
        else if(aIsNewBestScore == true)
        {
            _scoreJingleSource.PlayOneShot(ScoreJingle_BestScore);
        }
    }

    void ShowExclamation(float aDuration)
    {
    }

    void OnExclamationUpdate(float aFontSize)
    {
    }



    void OnExclamationDone()
    {
    }

    public int GetStars()
    {
        return _starCounterScript.GetCount();
    }


    /// <summary>
    /// Shows the mask and popup, plays the popup's sound, and picks the description according to
    /// whether the world's episode must be bought.
    /// </summary>
    public void ShowWorldUnlockPopup(WorldsEnum aWorld)
    {
        _newWorldUnlocked = aWorld;

        _backgroundMask.SetActive(true);
        _newWorldPopup.SetActive(true);
        _newWorldPopup.GetComponent<AudioSource>().Play();

        if(GameObject.Find("GameData").GetComponent<GameData>().DoesEpisodeNeedToBeBought(_newWorldUnlocked))
        {
            gameObject.GetComponent<PodiumLocalizer>().SetNewEpisodePopupDescription(_newWorldUnlocked, true);
        }
        else
        {
            gameObject.GetComponent<PodiumLocalizer>().SetNewEpisodePopupDescription(_newWorldUnlocked, false);
        }
    }
        

    public void OnNewWorldOkButton(GameObject aButton)
    {
        aButton.GetComponent<AudioSource>().Play();
        StartCoroutine("WaitForEndOfNewWorldOkButtonSound", aButton);
    }

    /// <summary>
    /// After the sound ends, Main is asked to showcase the world stored by ShowWorldUnlockPopup.
    /// </summary>
    IEnumerator WaitForEndOfNewWorldOkButtonSound(GameObject aButton)
    {
        while (aButton.GetComponent<AudioSource>().isPlaying == true)
        {
            yield return false;
        }

        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnShowcaseNewWorld", _newWorldUnlocked);
    }

    /// <summary>
    /// The bonus popups share the background mask with the world popup.
    /// </summary>
    void ShowLastPositionBonusPopup()
    {
        _backgroundMask.SetActive(true);
        _lastPositionBonusPopup.SetActive(true);
    }

    void ShowCrashBonusPopup()
    {
        _backgroundMask.SetActive(true);
        _crashBonusPopup.SetActive(true);
    }

    public void OnBonusPopupOkButton(GameObject aButton)
    {
        aButton.GetComponent<AudioSource>().Play();
        StartCoroutine("WaitForEndOfBonusPopupOkButtonSound", aButton);
    }

    /// <summary>
    /// Hides the mask and both bonus popups, whichever one was open.
    /// </summary>
    IEnumerator WaitForEndOfBonusPopupOkButtonSound(GameObject aButton)
    {
        while (aButton.GetComponent<AudioSource>().isPlaying == true)
        {
            yield return false;
        }

        _backgroundMask.SetActive(false);
        _lastPositionBonusPopup.SetActive(false);
        _crashBonusPopup.SetActive(false);
    }

    /// <summary>
    /// Builds fresh flags from the finishing order: champion last, fumiki first, a top three made
    /// only of ritsuki and fumiki, and a destroyed crash dummy. Example: fumiki, ritsuki, champion,
    /// crashdummy sets the fumiki-first flag, plus the dummy flag if the dummy was destroyed, but
    /// not the good-guy podium flag.
    /// </summary>
    private void SetEndRaceAchievements(List<RacersEnum> aRankedRacers, CrashDummyStatesEnum aCrashDummyState)
    {
        _achievementFlags = new EndRaceAchievementFlags();

        // Did the champion finish last.
        if (aRankedRacers[aRankedRacers.Count - 1] == RacersEnum.champion)
        {
            _achievementFlags.EarnedChampionStar = true;
        }

        // Did fumiki come first.
        if (aRankedRacers[0] == RacersEnum.fumiki)
        {
            _achievementFlags.DidMakeFlyingGoodGuyFinishFirst = true;
        }

        // Did we have a "good" only podium.
        if (aRankedRacers[0] == RacersEnum.ritsuki || aRankedRacers[0] == RacersEnum.fumiki)
        {
            if (aRankedRacers[1] == RacersEnum.ritsuki || aRankedRacers[1] == RacersEnum.fumiki)
            {
                if (aRankedRacers[2] == RacersEnum.ritsuki || aRankedRacers[2] == RacersEnum.fumiki)
                {
                    _achievementFlags.FilledPodiumWithGoodGuys = true;
                }
            }
        }

        // Was the crash dummy destroyed.
        if (aCrashDummyState == CrashDummyStatesEnum.destroyed)
        {
            _achievementFlags.EarnedCrashDummyDestructionStar = true;
        }
    }
}
