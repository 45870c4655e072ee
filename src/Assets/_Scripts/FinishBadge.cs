/*
 * A finish badge that plays its sound and removes itself after one second. Paused time is not
 * counted, and pausing also stops the audio.
 */
using UnityEngine;
using System.Collections;

public class FinishBadge : MonoBehaviour {
	TrackTypesEnum _trackType;
	int _verticalPositionIndex;
	bool _paused;
	const float K_FINISH_BADGE_DURATION =  1.0f;

	public void Show(TrackTypesEnum aTrackType) {
		_trackType = aTrackType;
		_paused = false;
		gameObject.GetComponent<AudioSource>().Play();
		StartCoroutine(Coroutine_Show(K_FINISH_BADGE_DURATION));
	}
	
	/// <summary>
	/// Yields once per frame and subtracts frame time only while not paused, so the badge's
	/// lifetime stretches across pauses.
	/// </summary>
	IEnumerator Coroutine_Show(float aDuration) {
		while(aDuration > 0.0f)
		{
			if(!_paused) {
				aDuration -= Time.deltaTime;
			}
			yield return false;
		}
		
		Destroy(this.gameObject);
	}
	
	public void Destroy() {
		Destroy(gameObject);
	}

	public TrackTypesEnum GetTrackType() {
		return _trackType;
	}
	
	public void Pause(bool aDoPause) {
		_paused = aDoPause;
		AudioSource Source = gameObject.GetComponent<AudioSource>();
		if(_paused) {
			Source.Pause();
		}
		else {
			Source.UnPause();
		}
	}
}
