/*
 * Fades this object's sprite material from its starting alpha to clear over one unpaused second.
 * It then sends OnVanishingCompleted and removes itself; Reset restarts the second.
 */
using UnityEngine;

/*
 *  Description :   
 *      11/15/2017 -- Switched to delta timing.
 */
public class BlockerVanishingTimer : MonoBehaviour {

    private const float K_DURATION = 1.0f;
    private float _timer;
    private bool _paused;
    private float _startingAlpha;


	// Use this for initialization
	void Start ()
    {
        _timer = K_DURATION;

        _startingAlpha = gameObject.GetComponent<SpriteRenderer>().material.color.a;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!_paused)
        {
            _timer -= Time.deltaTime;

            // Red, green and blue are forced to white, and only alpha changes.
            gameObject.GetComponent<SpriteRenderer>().material.color = new Color
            (
                1.0f,
                1.0f,
                1.0f,

                _startingAlpha * (1.0f - ((1.0f - _timer) / K_DURATION))
            );

            if (_timer < 0.0f)
            {
                gameObject.SendMessage("OnVanishingCompleted");
                gameObject.GetComponent<SpriteRenderer>().material.color = Color.clear;
                Destroy(this);
            }
        }
	}

    public void Pause(bool aDoPause)
    {
        _paused = aDoPause;
    }

    public void Reset()
    {
        _timer = K_DURATION;
    }

    public void Cancel()
    {
        Destroy(this);
    }
}
