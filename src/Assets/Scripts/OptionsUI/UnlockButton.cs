/*
 * Sends OnUnlockButton to Main at once. After the click sound, it shows the golem, fires its
 * UnlockTapped animator trigger and hides this button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UnlockButton:MonoBehaviour {
    public GameObject GolemObject;

    void Awake() {
    }

    public void OnTap() {
        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnUnlockButton");
        GetComponent<AudioSource>().Play();
        this.StartCoroutine("WaitForEndOfButtonSound");
        // Not re-enabled here; the button is deactivated instead.
        this.GetComponent<Button>().enabled = false;
    }

    IEnumerator WaitForEndOfButtonSound() {
        while (this.GetComponent<AudioSource>().isPlaying) {
            yield return false;
        }

        GolemObject.SetActive(true);
        GolemObject.GetComponent<Animator>().SetTrigger("UnlockTapped");
        this.gameObject.SetActive(false);
    }
}
