/*
 * Fades a full-screen UI Image between black and clear over a chosen duration in Update, and can
 * lower a music source during fade-out. When a fade ends it sends a message to the Main component
 * on the "Scripts" object. Each start resets the elapsed time, and fade-in wins if both flags are
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 *  Description :   
 *      11/15/2017 -- Switched to delta timing.
 */

public class SceneFadeInOut : MonoBehaviour
{
    private bool _fadingIn;
    private bool _fadingOut;
    private Image _image;
    private float _duration;
    private float _timeSpent;
    private AudioSource _musicThemeSource;
    private float _musicThemeStartingVolume;


    void Awake()
    {
        _fadingIn = false;
        _fadingOut = false;
        _image = GetComponent<Image>();
        _musicThemeSource = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (_fadingIn)
        {
            _timeSpent += Time.deltaTime;

            // Color.Lerp clamps its fraction. The fade ends once alpha is at most 0.02, which is
            // 98 percent of the duration, and the image is then disabled.
            _image.color = Color.Lerp(Color.black, Color.clear, _timeSpent / _duration);

            if (_image.color.a <= 0.02f)
            {
                _image.color = Color.clear;
                _image.enabled = false;

                _fadingIn = false;

                GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnFadeInCompleted");
            }
        }
        else if (_fadingOut)
        {
            _timeSpent += Time.deltaTime;

            _image.color = Color.Lerp(Color.clear, Color.black, _timeSpent / _duration);

            // Ends at 98 percent of the duration; the image stays enabled and black.
            if (_image.color.a >= 0.98f)
            {
                _image.color = Color.black;
                _fadingOut = false;
                GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnFadeOutCompleted");
            }

            if (_musicThemeSource != null)
            {
                // Volume falls one unit per full duration: starting at 0.8 over 2 s, it reaches
                // zero at 1.6 s.
                _musicThemeSource.volume = _musicThemeStartingVolume - (_timeSpent / _duration);
            }
        }
    }

    public void StartFadeIn(float aDuration)
    {
        _fadingIn = true;
        _image.enabled = true;
        _duration = aDuration;
        _timeSpent = 0.0f;
        _image.color = Color.black;
    }

    public void StartFadeOut(float aDuration, AudioSource aThemeSource = null)
    {
        _fadingIn = false;
        _fadingOut = true;
        _image.enabled = true;
        _duration = aDuration;
        _timeSpent = 0.0f;
        _image.color = Color.clear;
        _musicThemeSource = aThemeSource;
        _musicThemeStartingVolume = _musicThemeSource != null ? _musicThemeSource.volume : 0.0f;
    }
}
