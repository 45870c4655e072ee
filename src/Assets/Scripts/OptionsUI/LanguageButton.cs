/*
 * Switches the language in GameData and plays the click. It then reapplies the options screen's
 * localization so the labels show the new language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LanguageButton:MonoBehaviour {

    public void OnTap() {
        GameObject.Find("GameData").GetComponent<GameData>().SendMessage("OnLanguageChange");
        GetComponent<AudioSource>().Play();
        GameObject.Find("OptionsLocalizer").GetComponent<OptionsLocalizer>().ApplyLocalization();
    }
}
