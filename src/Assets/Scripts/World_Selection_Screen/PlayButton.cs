/*
 * Shows a world's play button in one of three looks (play, locked or buy) from GameData's
 * availability for World. Start finds the PlayWord and FreeTag children, gives them localized
 * sprites from the MainMenuLocalizer on MainMenuManager, and then calls RefreshState.
 * OnRefreshPlayButtonState lets other code repaint the button later. A tap plays the click and,
 * once it ends, sends OnPlayButton to MainMenuManager, which decides what happens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayButton:MonoBehaviour {

    public WorldsEnum World;

    [Tooltip("Sprite for the enabled Play button")]
    public Sprite PlayButtonSprite_Play;

    [Tooltip("Sprite for the Play button for a locked episode")]
    public Sprite PlayButtonSprite_Locked;

    [Tooltip("Sprite for the Play button for an episode that needs to be bought")]
    public Sprite PlayButtonSprite_Buy;

    private GameObject _playWord;
    private GameObject _freeTag;

    void Start() {
        // Both children must exist, since RefreshState uses them without checks.
        for (int i = 0; i < this.transform.childCount; ++i) {
            Transform child = this.transform.GetChild(i);
            if (child.name == "PlayWord") {
                _playWord = child.gameObject;
                _playWord.GetComponent<Image>().sprite = GameObject.Find("MainMenuManager").GetComponent<MainMenuLocalizer>().GetPlayButtonWordSprite();
            }
            if (child.name == "FreeTag") {
                _freeTag = child.gameObject;
                _freeTag.GetComponent<Image>().sprite = GameObject.Find("MainMenuManager").GetComponent<MainMenuLocalizer>().GetPlayButtonFreeTagSprite();
            }
        }
        RefreshState();
    }

    void RefreshState() {
        GameData gameData = GameObject.Find("GameData").GetComponent<GameData>();
        EpisodeAvailabilityEnum availability = gameData.GetEpisodeAvailability(this.World);
        // Show the proper image (play, locked or buy) depending on whether episode is available to play, locked by missing achievements, or locked by lack of purchase.
        if (availability == EpisodeAvailabilityEnum.ok || gameData.IsGameCheatActive()) {
            // The cheat flag shows the play look whatever the availability, matching
            // MainMenuManager.OnPlayButton.
            this.gameObject.GetComponent<Image>().sprite = PlayButtonSprite_Play;
            _playWord.SetActive(true);
            _freeTag.SetActive(false);
        }
        else if (availability == EpisodeAvailabilityEnum.locked) {
            this.gameObject.GetComponent<Image>().sprite = PlayButtonSprite_Locked;
            _playWord.SetActive(false);
            // Locked episodes show the free tag only when their acquisition type is free.
            if (gameData.GetEpisodeAcquisitionType(this.World) == EpisodeAcquisitionTypeEnum.free) {
                _freeTag.SetActive(true);
            }
            else {
                _freeTag.SetActive(false);
            }
        }
        else {
            // Any availability other than ok or locked gets the buy look.
            this.gameObject.GetComponent<Image>().sprite = PlayButtonSprite_Buy;
            _playWord.SetActive(false);
            _freeTag.SetActive(false);
        }
    }

    public void OnTap() {
        GetComponent<AudioSource>().Play();
        // Stopping by name first means rapid taps restart the wait instead of queuing several
        // OnPlayButton messages.
        this.StopCoroutine("WaitForEndOfSoundAndSendTapMessage");
        this.StartCoroutine("WaitForEndOfSoundAndSendTapMessage");
    }

    IEnumerator WaitForEndOfSoundAndSendTapMessage() {
        while (GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }
        GameObject.Find("MainMenuManager").SendMessage("OnPlayButton");
    }

    public void OnRefreshPlayButtonState() {
        RefreshState();
    }
}
