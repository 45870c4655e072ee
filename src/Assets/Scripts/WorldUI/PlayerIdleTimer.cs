/*
 * One-shot countdown. Once started, and while not paused, it sends OnPlayerIdle to its GameObject
 * and then removes itself.
 */
using UnityEngine;

public class PlayerIdleTimer:MonoBehaviour {

    private bool _active;
    private float _duration;
    private float _timer;
    private bool _paused;

    public void SetAndStart(float aDuration) {
        _duration = aDuration;
        _timer = _duration;
        _active = true;
    }

    void Update() {
        if (!_active) {
            return;
        }

        if (_paused) {
            return;
        }

        _timer -= Time.deltaTime;
        // Fires on the first frame the timer drops below zero; for example, 5 seconds at 60 fps
        // takes about 300 frames. Destroy stops it from firing again.
        if (_timer < 0) {
            this.gameObject.SendMessage("OnPlayerIdle");
            Destroy(this);
        }
    }

    public void Pause(bool aDoPause) {
        _paused = aDoPause;
    }

    /// <summary>
    /// Refills to the last duration; if called before SetAndStart, that duration is 0.
    /// </summary>
    public void Reset() {
        _timer = _duration;
        _active = true;
    }
}
