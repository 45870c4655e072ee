using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager:MonoBehaviour {

    // the states are kept in the player prefs as "off" flags: a missing key (first run, reset game) means on
    private const int K_PLAYERPREF_VALUE_OFF = 99;

    private bool _musicEnabled;
    private bool _soundEnabled;

    //
    //--- unity events
    //
    void Awake() {
        DontDestroyOnLoad(this.transform.gameObject);
        LoadStates();
        // silence what must be silenced in every scene that loads
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void LateUpdate() {
        // while the sound is off, the sounds made or shown after the scene load (racers, badges, popups) are silenced too
        if (!_soundEnabled) {
            ApplyStates();
        }
    }

    private void OnSceneLoaded(Scene aLoadedScene, LoadSceneMode aMode) {
        ApplyStates();
    }

    //
    //--- states
    //
    public bool IsMusicEnabled() {
        return _musicEnabled;
    }

    public bool IsSoundEnabled() {
        return _soundEnabled;
    }

    // the options' music toggle
    void OnMusicButton() {
        _musicEnabled = !_musicEnabled;
        SaveStates();
        ApplyStates();
    }

    // the options' sound toggle
    void OnSoundButton() {
        _soundEnabled = !_soundEnabled;
        SaveStates();
        ApplyStates();
    }

    // the player prefs were just cleared by the game reset: back to the default states
    public void OnResetGame() {
        LoadStates();
        ApplyStates();
    }

    private void LoadStates() {
        _musicEnabled = PlayerPrefs.GetInt("PP_MusicOff") != K_PLAYERPREF_VALUE_OFF;
        _soundEnabled = PlayerPrefs.GetInt("PP_SoundOff") != K_PLAYERPREF_VALUE_OFF;
    }

    private void SaveStates() {
        PlayerPrefs.SetInt("PP_MusicOff", _musicEnabled ? 0 : K_PLAYERPREF_VALUE_OFF);
        PlayerPrefs.SetInt("PP_SoundOff", _soundEnabled ? 0 : K_PLAYERPREF_VALUE_OFF);
        PlayerPrefs.Save();
    }

    // music: the looping sources (the menu's music player, the race theme); sound: every other source of the loaded scenes
    private void ApplyStates() {
        foreach (AudioSource source in FindObjectsOfType<AudioSource>()) {
            source.mute = source.loop ? !_musicEnabled : !_soundEnabled;
        }
    }
}
