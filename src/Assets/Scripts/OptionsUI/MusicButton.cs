/*
 * Toggles music through SoundManager's OnMusicButton, then refreshes the options screen's
 * localized labels to show the new state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MusicButton:MonoBehaviour {

    void Awake() {
        UpdateState();
    }

    public void UpdateState() {
        GameObject.Find("OptionsLocalizer").GetComponent<OptionsLocalizer>().ApplyLocalization();
    }

    /// <summary>
    /// With sound on, the toggle waits for the click to finish and the button stays disabled
    /// meanwhile so taps cannot stack. With sound off, the toggle applies at once and the click
    /// plays afterwards.
    /// </summary>
    public void OnTap() {
        if (GameObject.Find("SoundManager").GetComponent<SoundManager>().IsSoundEnabled()) {
            GetComponent<AudioSource>().Play();
            this.StartCoroutine("WaitForEndOfButtonSoundBeforeApplyingChange");
            this.GetComponent<Button>().enabled = false;
        }
        else {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().SendMessage("OnMusicButton");
            UpdateState();
            GetComponent<AudioSource>().Play();
        }
    }

    IEnumerator WaitForEndOfButtonSoundBeforeApplyingChange() {
        while (GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        GameObject.Find("SoundManager").GetComponent<SoundManager>().SendMessage("OnMusicButton");
        UpdateState();
        this.GetComponent<Button>().enabled = true;
    }
}
