/*
 * Restores purchases from the options screen. After the click sound, Purchaser.RestorePurchases is
 * called with RestorePurchase as its callback. That callback fills the popup's Description text
 * with the completed or failed message from the current localization and shows it behind the mask.
 * The popup's OK button hides both again after its sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RestoreButton:MonoBehaviour {

    [SerializeField] private GameObject _restorePurchasePopup;
    [SerializeField] private GameObject _backgroundMask;

    public void OnTap() {
        GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfButtonSound");
        this.GetComponent<Button>().enabled = false;
    }

    IEnumerator WaitForEndOfButtonSound() {
        while (this.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        GameObject.Find("Scripts").GetComponent<Purchaser>().RestorePurchases(RestorePurchase);
        // The button comes back as soon as the request is made, not when the callback runs.
        this.GetComponent<Button>().enabled = true;
    }

    public void OnRestorePurchasePopupDone(GameObject aOkButton) {
        aOkButton.GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfRestorePurchasePopupOkButtonSound", aOkButton);
    }

    IEnumerator WaitForEndOfRestorePurchasePopupOkButtonSound(GameObject aOkButton) {
        while (aOkButton.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        _backgroundMask.SetActive(false);
        _restorePurchasePopup.SetActive(false);
    }

    void RestorePurchase(bool result) {
        _backgroundMask.SetActive(true);
        LocalizationScriptableObject localizedTexts = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization;
        // The popup needs a child named Description that holds a Text.
        _restorePurchasePopup.transform.Find("Description").GetComponent<Text>().text = result ? localizedTexts.RestorePurchaseCompleted : localizedTexts.RestorePurchaseFailed;
        _restorePurchasePopup.SetActive(true);
    }
}
