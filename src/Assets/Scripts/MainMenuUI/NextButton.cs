/*
 * Forwards a tap to the Main component on the Scripts object as OnTutorialNextButton.
 */
using UnityEngine;

public class NextButton:MonoBehaviour {

    public void OnTap() {
        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnTutorialNextButton");
    }
}
