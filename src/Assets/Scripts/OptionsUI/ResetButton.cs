/*
 * Runs the reset-game confirmation. A tap opens the confirmation popup behind the screen mask once
 * the click sound ends. The popup's confirm and cancel buttons close it after their own sounds,
 * and confirm first sends OnResetGame to GameData.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ResetButton:MonoBehaviour {

    public GameObject ResetConfirmationPopup;
    public GameObject ScreenMask;
    public GameObject UnlockButton;
    public GameObject Golem;

    public void OnTap() {
        GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfButtonSound");
        // Disabled until the popup opens so repeated taps cannot start several coroutines.
        this.GetComponent<Button>().enabled = false;
    }

    IEnumerator WaitForEndOfButtonSound() {
        while (this.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        ScreenMask.SetActive(true);
        ResetConfirmationPopup.SetActive(true);
        this.GetComponent<Button>().enabled = true;
    }

    public void OnResetConfirm(GameObject aButton) {
        aButton.GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndResetGameConfirmButtonSound", aButton);
    }

    IEnumerator WaitForEndResetGameConfirmButtonSound(GameObject aButton) {
        while (aButton.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        // The reset is sent before the popup closes; cancel skips only this step.
        GameObject.Find("GameData").GetComponent<GameData>().SendMessage("OnResetGame");
        ScreenMask.SetActive(false);
        ResetConfirmationPopup.SetActive(false);
    }

    public void OnResetCancel(GameObject aButton) {
        aButton.GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndResetGameCancelButtonSound", aButton);
    }

    IEnumerator WaitForEndResetGameCancelButtonSound(GameObject aButton) {
        while (aButton.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        ScreenMask.SetActive(false);
        ResetConfirmationPopup.SetActive(false);
    }
}
