using UnityEngine;

public class TutorialJingle : MonoBehaviour
{
	public AudioClip Jingle;
	public float StartingDelay;
	private float _timer;
	private bool _jingleStarted;

    // Start is called before the first frame update
    void Start()
    {
		_timer = StartingDelay;
        _jingleStarted = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(_jingleStarted)
        {
            return;
        }

		_timer -= Time.deltaTime;
		// Strict comparison: a StartingDelay of zero still plays on the first Update, and the flag
		// keeps it to one play.
		if (_timer < 0.0f)
		{
			this.gameObject.GetComponent<AudioSource>().PlayOneShot(Jingle);
            _jingleStarted = true;
		}
    }
}
