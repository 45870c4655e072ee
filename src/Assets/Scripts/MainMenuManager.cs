/*
 * Drives the world selection menu. Start caches the Main, GameData and ScrollSnapRect components
 * found by object name, hands the scroller this manager and the current world, and on iPhone X
 * shifts the navigation and corner buttons. The selected world is kept in _selectedWorld and
 * pushed to Main on each change, and OnPlayButton reads it to start, refuse or buy that episode.
 * Each button handler plays the tapped button's AudioSource and starts a coroutine that waits,
 * frame by frame, until the sound stops before it loads a scene or toggles a popup. Popups are
 * shown and hidden together with _backgroundMask.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MainMenuManager:MonoBehaviour {

    /// <summary>
    /// Current world. It starts from Main.GetSelectedWorldName and is replaced by
    /// OnChangeWorldSelection.
    /// </summary>
    private WorldsEnum _selectedWorld;
    private Main _mainScript;
    private GameData _gameDataScript;
    private ScrollSnapRect _snapScrollerScript;
    /// <summary>
    /// Horizontal offset in anchored-position units. For example, a NextButton at x 200 moves to
    /// 90, and a PreviousButton at -200 moves to -90.
    /// </summary>
    public static float K_IPHONEX_NAVBUTTON_SHIFT_X = 110.0f;

    public GameObject _backgroundMask;
    public GameObject _lockedPopup;
    public GameObject _socialNotConnectedPopup;

    void Start() {
        _mainScript = GameObject.Find("Scripts").GetComponent<Main>();
        _gameDataScript = GameObject.Find("GameData").GetComponent<GameData>();
        _snapScrollerScript = GameObject.Find("SnapScroller").GetComponent<ScrollSnapRect>();

        // Read before Initialize so the scroller opens on the world already chosen.
        _selectedWorld = Main.GetSelectedWorldName();
        _snapScrollerScript.Initialize(this.GetComponent<MainMenuManager>(), _selectedWorld);
        

        // NextButton, Button_Options, Button_Tutorials and Button_Achievements move left by the
        // shift, and PreviousButton moves right by it; only x changes.
        if (Main.IsDeviceiPhoneX(false)) {
            GameObject nextButton = GameObject.Find("NextButton");
            nextButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(nextButton.GetComponent<RectTransform>().anchoredPosition.x - K_IPHONEX_NAVBUTTON_SHIFT_X, nextButton.GetComponent<RectTransform>().anchoredPosition.y);

            GameObject previousButton = GameObject.Find("PreviousButton");
            previousButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(previousButton.GetComponent<RectTransform>().anchoredPosition.x + K_IPHONEX_NAVBUTTON_SHIFT_X, previousButton.GetComponent<RectTransform>().anchoredPosition.y);

            GameObject settingsButton = GameObject.Find("Button_Options");
            settingsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(settingsButton.GetComponent<RectTransform>().anchoredPosition.x - K_IPHONEX_NAVBUTTON_SHIFT_X, settingsButton.GetComponent<RectTransform>().anchoredPosition.y);

            GameObject helpButton = GameObject.Find("Button_Tutorials");
            helpButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(helpButton.GetComponent<RectTransform>().anchoredPosition.x - K_IPHONEX_NAVBUTTON_SHIFT_X, helpButton.GetComponent<RectTransform>().anchoredPosition.y);

            GameObject achievementsButton = GameObject.Find("Button_Achievements");
            achievementsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(achievementsButton.GetComponent<RectTransform>().anchoredPosition.x - K_IPHONEX_NAVBUTTON_SHIFT_X, achievementsButton.GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

    /// <summary>
    /// The index is cast straight to WorldsEnum, so it must follow the enum's order. Main is told
    /// at once so it holds the same world as this menu.
    /// </summary>
    public void OnChangeWorldSelection(int aWorldNameIndex) {
        _selectedWorld = (WorldsEnum)aWorldNameIndex;
        _mainScript.ChangeSelectedWorld(_selectedWorld);
    }

    /// <summary>
    /// Checks run in order. The cheat flag starts the world whatever its availability, ok starts
    /// it, locked shows the localized locked popup behind the mask, and purchase starts the store
    /// purchase for city or mines.
    /// </summary>
    public void OnPlayButton() {
        if (_gameDataScript.IsGameCheatActive()) {
            _mainScript.OnWorldButton(_selectedWorld);
            return;
        }

        if (_gameDataScript.GetEpisodeAvailability(_selectedWorld) == EpisodeAvailabilityEnum.ok) {
            _mainScript.OnWorldButton(_selectedWorld);
            return;
        }

        if (_gameDataScript.GetEpisodeAvailability(_selectedWorld) == EpisodeAvailabilityEnum.locked) {
            _backgroundMask.SetActive(true);
            // Localization runs before activation so the popup appears with its text already set.
            this.GetComponent<MainMenuLocalizer>().SetLockedEpisodePopupLocalization();
            _lockedPopup.SetActive(true);
            return;
        }

        if (_gameDataScript.GetEpisodeAvailability(_selectedWorld) == EpisodeAvailabilityEnum.purchase) {
            if (_selectedWorld == WorldsEnum.city) {
                GameObject.Find("Scripts").GetComponent<Purchaser>().BuyEpisode2();
            }
            else if (_selectedWorld == WorldsEnum.mines) {
                GameObject.Find("Scripts").GetComponent<Purchaser>().BuyEpisode4();
            }
            return;
        }
    }

    public void OnOptionsButton(GameObject aButton) {
        aButton.GetComponent<AudioSource>().Play();
        // Started by name with the button as its one argument; the scene loads only after the
        // click sound ends.
        this.StartCoroutine("WaitForEndOfButtonSoundBeforeLoadingOptions", aButton);
    }

    IEnumerator WaitForEndOfButtonSoundBeforeLoadingOptions(GameObject aButton) {
        while (aButton.GetComponent<AudioSource>().isPlaying) {
            // Yields one frame per check while the sound is still playing.
            yield return false;
        }

        SceneManager.LoadScene("sceneOptions");
    }

    public void OnTutorialsButton(GameObject aButton) {
        aButton.GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfButtonSoundBeforeLoadingTutorials", aButton);
    }

    IEnumerator WaitForEndOfButtonSoundBeforeLoadingTutorials(GameObject aButton) {
        while (aButton.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        SceneManager.LoadScene("sceneTutorials");
    }

    public void OnAchievementsButton(GameObject aButton) {
        aButton.GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfButtonSoundBeforeLoadingAchievements", aButton);
    }

    IEnumerator WaitForEndOfButtonSoundBeforeLoadingAchievements(GameObject aButton) {
        while (aButton.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        // The achievements UI opens only when social sign-in succeeded; otherwise the localized
        // not-connected popup is shown behind the mask.
        if (GameData.SocialAuthenticationSuccess) {
            Social.ShowAchievementsUI();
        }
        else {
            this.GetComponent<MainMenuLocalizer>().SetSocialNotConnectedPopupLocalization();
            _backgroundMask.SetActive(true);
            _socialNotConnectedPopup.SetActive(true);
        }
    }

    public void OnLockedPopupDone(GameObject aOkButton) {
        aOkButton.GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfLockedPopupOkButtonSound", aOkButton);
    }

    IEnumerator WaitForEndOfLockedPopupOkButtonSound(GameObject aOkButton) {
        while (aOkButton.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        // Mask and popup are cleared together, matching how OnPlayButton opened them.
        _backgroundMask.SetActive(false);
        _lockedPopup.SetActive(false);
    }

    public void OnSocialNotConnectedPopupDone(GameObject aOkButton) {
        aOkButton.GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfSocialNotConnectedPopupOkButtonSound", aOkButton);
    }

    IEnumerator WaitForEndOfSocialNotConnectedPopupOkButtonSound(GameObject aOkButton) {
        while (aOkButton.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        // Closes the popup opened by the achievements handler, clearing the same mask and popup
        // pair in the same way as the locked popup.
        _backgroundMask.SetActive(false);
        _socialNotConnectedPopup.SetActive(false);
    }
}
