/*
 * Counts 0.7 unpaused seconds from Start, sends OnTargetLockingCompleted to this GameObject, then
 * destroys only this component. Reset restarts the count, and Cancel removes it without the
 * message.
 */
using UnityEngine;

/*
 *  Description :   
 *      11/15/2017 -- Switched to delta timing.
 */
public class WoodpeckerLockingTimer : MonoBehaviour { 

    private const float K_DURATION = 0.7f;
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
                gameObject.SendMessage("OnTargetLockingCompleted");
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
