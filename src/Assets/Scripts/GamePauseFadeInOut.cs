/*
 * Fades a UI Image between clear and a 70 percent black overlay over a given duration, advancing
 * frame by frame in Update. StartFadeIn clears the overlay and then disables the image, while
 * StartFadeOut darkens it and leaves it shown; each call restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePauseFadeInOut : MonoBehaviour
{
    
    private bool _fadingIn;
    private bool _fadingOut;
    private Image _image;
    private float _duration;
    private float _timeSpent;
    
    private Color _targetColor;


    void Awake()
    {
       _fadingIn  = false;
       _fadingOut = false;
       _image = GetComponent<Image>();

       _targetColor = new Color(0.0f, 0.0f, 0.0f , 0.7f);
    }
    
    void Update()
    {
        if(_fadingIn)
        {
            _timeSpent+=Time.deltaTime;
            // Lerp clamps t to 0..1 and uses scaled Time.deltaTime; alpha 0.7*(1-t) reaches 0.02
            // at about 97 percent of the duration, where the image snaps clear and is disabled.
            _image.color = Color.Lerp( _targetColor, Color.clear, _timeSpent/_duration);
            
            if(_image.color.a <= 0.02f)
            {
                _image.color = Color.clear;
                _image.enabled = false;
                _fadingIn = false;
            }
        }
        else if(_fadingOut)
        {
            _timeSpent+=Time.deltaTime;
            _image.color = Color.Lerp(Color.clear, _targetColor, _timeSpent/_duration);
            
            // Stops at 98 percent of the target alpha, about 0.686, then snaps to the exact
            // target.
            if(_image.color.a >= 0.98f*_targetColor.a)
            {
                _image.color = _targetColor;
                _fadingOut = false; 
            }           
        }
    }

    public void StartFadeIn(float aDuration)
    {
        _fadingIn = true;
        _image.enabled = true;
        _duration = aDuration;
        _timeSpent = 0.0f;
        _image.color = _targetColor;
    }

    public void StartFadeOut(float aDuration)
    {
        // Clears the fade-in flag because Update checks fade-in first and would otherwise take
        // priority.
        _fadingIn = false;
        _fadingOut = true;
        _image.enabled = true;
        _duration = aDuration;
        _timeSpent = 0.0f;
        _image.color = Color.clear;
    }
}
