/*
 * Spawns a finish badge above a racer at its track's finish line, showing the rank. A new badge
 * replaces any earlier one on the same track type. It keeps the badges it spawned so Pause can
 * reach them along with its own audio. Initilialize must run before ShowFinishBadge, which reads
 * the world it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FinishBadgesManager : MonoBehaviour {
	public enum BadgeTextColor {
		white,
		black
	}
	
	GameObject _world;
	List<GameObject> _shownBadges = new List<GameObject>();
	
	
	void Awake () {
	}
	
	public void Initilialize(GameObject aWorld, bool aLevelHasBottomRacers) {
		_world = aWorld;
	}
	
	public void ShowFinishBadge(GameObject aRacer, TrackTypesEnum aTrackType, int aRank) {
		GameObject Badge = Instantiate(Resources.Load("FinishBadge")) as GameObject;
		Badge.transform.SetParent(this.gameObject.transform, false);
		Badge.GetComponent<SpriteRenderer>().sprite = aRacer.GetComponent<Racer>().FinishBadgeSprite;
		
		GameObject BadgeTextObject = null;
		foreach (Transform child in Badge.gameObject.transform) {
			if(child.name == "TextSprite") {
				BadgeTextObject = child.gameObject;
			}
		}
		// The text sprite is loaded by name. Rank 2 with a black text color loads
		// "finish_badge_text_2_black".
		BadgeTextObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("finish_badge_text_" + aRank.ToString() + "_" + aRacer.GetComponent<Racer>().BadgeTextColor.ToString());
		if(aRank == 1) {
			BadgeTextObject.gameObject.transform.position = new Vector2(BadgeTextObject.gameObject.transform.position.x - 2.0f, BadgeTextObject.gameObject.transform.position.y);
		}
		
		// Each rank gets two sorting slots: rank 1 uses 0 and 1, rank 2 uses 2 and 3. Text draws
		// over its own badge, and higher ranks draw over lower ones.
		Badge.GetComponent<SpriteRenderer>().sortingOrder = 2 * (aRank - 1);
		BadgeTextObject.GetComponent<SpriteRenderer>().sortingOrder = 1 + 2 * (aRank - 1);
		
		float BadgeX = _world.GetComponent<World>().GetFinishLineX(aTrackType);
		float BadgeY = 0.0f;
		// Runners stack the badge on full sprite height, while flyers and swimmers use half the
		// collider height. Any other tag leaves Y at 0. For a runner at Y 100 with sprite height
		// 80 and badge height 40, Y is 100 + 80 + 20 = 200.
		if(aRacer.CompareTag("tagRunner") || aRacer.CompareTag("tagSubRunner")) {
			BadgeY = aRacer.transform.position.y + aRacer.GetComponent<SpriteRenderer>().sprite.bounds.size.y + Badge.GetComponent<SpriteRenderer>().sprite.bounds.size.y / 2.0f;
		}
		else
		if(aRacer.CompareTag("tagFlyer") || aRacer.CompareTag("tagSwimmer")) {
			BadgeY = aRacer.transform.position.y + aRacer.GetComponent<BoxCollider2D>().bounds.size.y / 2.0f + Badge.GetComponent<SpriteRenderer>().sprite.bounds.size.y / 2.0f;
		}
		Badge.transform.position = new Vector2(BadgeX, BadgeY);
		
		// Destroyed badges stay in the list; Unity's null comparison skips them here and in Pause.
		for(int i=0; i<_shownBadges.Count; i++) {
			if(_shownBadges[i] != null && aTrackType == _shownBadges[i].GetComponent<FinishBadge>().GetTrackType()) {
				_shownBadges[i].GetComponent<FinishBadge>().Destroy();
			}
		}
		
		Badge.GetComponent<FinishBadge>().Show(aTrackType);
		
		_shownBadges.Add(Badge);
	}
	
	public void Pause(bool aDoPause) {
		AudioSource Source = gameObject.GetComponent<AudioSource>();
		if(aDoPause) {
			Source.Pause();
		}
		else {
			Source.UnPause();
		}
		
		for(int i=0; i<_shownBadges.Count; i++) {
			if(_shownBadges[i] != null) {
				_shownBadges[i].GetComponent<FinishBadge>().Pause(aDoPause);
			}
		}
	}
}
