using UnityEngine;

/*
 *  Description :   
 *      11/15/2017 -- Switched to delta timing.
 */

public class BoostTimer : MonoBehaviour {

    /// <summary>
    /// Counts three seconds of unpaused time. Once the timer drops below zero it sends the message,
    /// then destroys only this component.
    /// </summary>
    private const float K_DURATION = 3.0f;
    private float _timer;
    private bool _paused;


	// Use this for initialization
	void Start ()
    {   
        _timer = K_DURATION;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!_paused)
        {
            _timer -= Time.deltaTime;

            if (_timer < 0.0f)
            {
                gameObject.SendMessage("OnBoostCompleted");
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
        // Removes the timer without sending OnBoostCompleted.
        Destroy(this);
    }
}
