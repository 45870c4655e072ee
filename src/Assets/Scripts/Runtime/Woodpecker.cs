/*
 * Gives a racer the woodpecker ability. Each frame, while it is not boosted, slowed, knocked out,
 * teleporting or ghosted, it locks onto the nearest competitor inside a distance window and adds a
 * WoodpeckerLockingTimer. OnTargetLockingCompleted starts pecking, which moves the racer back and
 * forth toward the target under a WoodpeckerPeckingTimer. OnPeckingCompleted may switch to a
 * nearby competitor sorted above the target, knocks out whichever target is still within range,
 * and then resets. Losing eligibility at any point cancels the timers and clears the state.
 * SetCompetitors must be called before any target can be found.
 */
using System.Collections.Generic;
using UnityEngine;

public class Woodpecker : MonoBehaviour
{
	/// <summary>
	/// Distances are gaps measured from this racer's front edge to the target's back edge. The lock
	/// window runs from -30 (overlapping) to 50 ahead, with both ends excluded.
	/// </summary>
	private const float K_MIN_DISTANCE_FOR_TARGET_ELIGIBILITY = -30.0f;
	private const float K_MAX_DISTANCE_FOR_TARGET_ELIGIBILITY = 50.0f;
	private const float K_PECKING_AMPLITUDE = 20.0f;
	private const float K_PECKING_SPEED = 3000.0f;
	/// <summary>
	/// Cap used only for the final knockout; it is looser than the 50-unit lock window.
	/// </summary>
	private const float K_PECKING_MAX_TARGETDISTANCE = 100.0f;

	private Racer _racerScript;
	private GameObject _currentTarget;
	private bool _isPecking;
	private float _peckingOscillationAngle;
	private List<GameObject> _competitors = new List<GameObject>();
	private bool _paused;

	// Use this for initialization
	void Start()
	{
		_racerScript = this.gameObject.GetComponent<Racer>();
		_currentTarget = null;
		_isPecking = false;
		_paused = false;

		for (int i = 0; i < this.transform.childCount; i++)
		{
			Transform child = this.transform.GetChild(i);
			if (child.name == "RangeMinMarker")
			{
				// The markers sit at the front edge plus each limit, in local units. For example,
				// a collider 40 wide puts the min marker at -10 and the max marker at 70.
				child.gameObject.transform.localPosition = new Vector2((this.gameObject.GetComponent<BoxCollider2D>().size.x / 2.0f) + K_MIN_DISTANCE_FOR_TARGET_ELIGIBILITY, child.gameObject.transform.localPosition.y);
			}
			if (child.name == "RangeMaxMarker")
			{
				child.gameObject.transform.localPosition = new Vector2((this.gameObject.GetComponent<BoxCollider2D>().size.x / 2.0f) + K_MAX_DISTANCE_FOR_TARGET_ELIGIBILITY, child.gameObject.transform.localPosition.y);
			}
		}
	}

	/// <summary>
	/// Adds every entry except this object; the list is never cleared, so calling this again
	/// appends duplicates.
	/// </summary>
	public void SetCompetitors(List<GameObject> aCompetitors)
	{
		for (int i = 0; i < aCompetitors.Count; i++)
		{
			if (aCompetitors[i] != this.gameObject)
			{
				_competitors.Add(aCompetitors[i]);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (_paused)
		{
			return;
		}

		// While pecking, the eligibility checks are skipped; pecking ends through
		// OnPeckingCompleted.
		if (_isPecking)
		{
			Peck();
			return;
		}

		if (_competitors == null)
		{
			return;
		}

		// This racer's own state is checked before its target's; losing eligibility drops any lock
		// and cancels the timers.
		if (!CheckOwnEligibility())
		{
			ResetWoodpecking();
			return;
		}

		if (_currentTarget == null)
		{
			SearchForNewTarget();
		}
		else
		{
			UpdateCurrentTargetEligibility();
		}
	}

	private void SearchForNewTarget()
	{
		// The start value 999 is above the window maximum, so any eligible gap replaces it. The
		// smallest signed gap wins: with gaps 12 and -5, the overlapping racer at -5 is picked.
		float smallestDistance = 999.0f;
		for (int i = 0; i < _competitors.Count; i++)
		{
			if (!CheckTargetStateForEligibility(_competitors[i]) || _competitors[i].GetComponent<Racer>().HasFinished())
			{
				continue;
			}

			float distanceToTarget = ComputeDistanceToTarget(_competitors[i]);
			if (CheckTargetDistanceForEligibility(distanceToTarget))
			{

				if (distanceToTarget < smallestDistance)
				{
					smallestDistance = distanceToTarget;
					_currentTarget = _competitors[i];
				}

			}
		}
		if (_currentTarget != null)
		{
			// The locking timer is added only when a target was found; ResetWoodpecking cancels it
			// if the lock is lost.
			this.gameObject.AddComponent<WoodpeckerLockingTimer>();
		}
	}

	private float ComputeDistanceToTarget(GameObject aTargetRacer)
	{
		// Example: a target at x=100 with width 40 has its back edge at 80, and a self at x=30
		// with width 20 has its front edge at 40, giving a gap of 40.
		float distance = (aTargetRacer.transform.position.x - (aTargetRacer.GetComponent<BoxCollider2D>().size.x / 2.0f)) - ((this.gameObject.transform.position.x + (this.gameObject.GetComponent<BoxCollider2D>().size.x / 2.0f)));
		return distance;
	}

	private bool CheckTargetStateForEligibility(GameObject aTargetRacer)
	{
		Racer TargetRacerScript = aTargetRacer.GetComponent<Racer>();
		if (TargetRacerScript.IsKnockout() || TargetRacerScript.IsTeleporting() || TargetRacerScript.IsGhosted())
		{
			return false;
		}

		return true;
	}

	private bool CheckTargetDistanceForEligibility(float aDistance)
	{
		if (aDistance < K_MAX_DISTANCE_FOR_TARGET_ELIGIBILITY && aDistance > K_MIN_DISTANCE_FOR_TARGET_ELIGIBILITY)
		{
			return true;
		}

		return false;
	}

	private bool CheckOwnEligibility()
	{
		if (_racerScript.IsBoosted() || _racerScript.IsSlowed() || _racerScript.IsKnockout() || _racerScript.IsTeleporting() || _racerScript.IsGhosted())
		{
			return false;
		}

		return true;
	}

	private void UpdateCurrentTargetEligibility()
	{
		bool isCurrentTargetStillEligible = true;
		// Rechecked every frame; a target that changes state, finishes or leaves the window drops
		// the lock.
		if(!CheckTargetStateForEligibility(_currentTarget) || _currentTarget.GetComponent<Racer>().HasFinished())
		{
			isCurrentTargetStillEligible = false;
		}

		if (isCurrentTargetStillEligible)
		{
			float distanceToTarget = ComputeDistanceToTarget(_currentTarget);
			isCurrentTargetStillEligible = CheckTargetDistanceForEligibility(distanceToTarget);
		}

		if (!isCurrentTargetStillEligible)
		{
			ResetWoodpecking();
		}
	}

	public void OnTargetLockingCompleted()
	{
		_isPecking = true;
		this.gameObject.AddComponent<WoodpeckerPeckingTimer>();
		this.gameObject.GetComponent<AudioSource>().PlayOneShot(_racerScript.GetWoodpeckerSFX());
	}

	public void OnPeckingCompleted()
	{
		// Before striking, look for a competitor with a higher sortingOrder than the current
		// target that is eligible, not finished, and has a gap above -30 and below 10. The first
		// such entry in list order becomes the target.
		for(int i=0;i<_competitors.Count;i++)
		{
			if (_competitors[i] == _currentTarget)
			{
				continue;
			}

			int currentZindex = _competitors[i].GetComponent<SpriteRenderer>().sortingOrder;
			if (currentZindex > _currentTarget.GetComponent<SpriteRenderer>().sortingOrder) //finds next biggest target if its index is greater than current target
			{
				if (!CheckTargetStateForEligibility(_competitors[i]) || _competitors[i].GetComponent<Racer>().HasFinished())
				{
					continue;
				}

				float ownPosX = this.gameObject.transform.position.x + (this.gameObject.GetComponent<BoxCollider2D>().size.x / 2.0f);
				float distanceToTarget = (_competitors[i].transform.position.x - (_competitors[i].GetComponent<BoxCollider2D>().size.x / 2.0f)) - ownPosX;
				if (distanceToTarget > K_MIN_DISTANCE_FOR_TARGET_ELIGIBILITY && distanceToTarget < 10.0f) //checks if he's not too far (gap between them is small)
				{
					_currentTarget = _competitors[i];
					break;
				}
			}
		}

		// The final check skips HasFinished and uses the looser cap of at most 100. For example, a
		// gap of 70 fails the lock window but still gets a knockout here.
		if (CheckTargetStateForEligibility(_currentTarget))
		{
			if (ComputeDistanceToTarget(_currentTarget) <= K_PECKING_MAX_TARGETDISTANCE)
			{
				_currentTarget.GetComponent<Racer>().KnockOut();
				if (_currentTarget.GetComponent<Racer>().GetName() == RacersEnum.woodpecker) //woodpecker achievement
				{
					GameObject.Find("GameData").SendMessage("OnWoodpeckerVsWoodpecker");
				}
			}
		}
		// Reset runs whether or not anything was knocked out.
		ResetWoodpecking();
	}

	private void ResetWoodpecking()
	{
		_currentTarget = null;
		if (this.gameObject.GetComponent<WoodpeckerLockingTimer>() != null)
		{
			this.gameObject.GetComponent<WoodpeckerLockingTimer>().Cancel();
		}
		if (this.gameObject.GetComponent<WoodpeckerPeckingTimer>() != null)
		{
			this.gameObject.GetComponent<WoodpeckerPeckingTimer>().Cancel();
		}
		_peckingOscillationAngle = 0.0f;
		_isPecking = false;
	}

	private void Peck()
	{
		// The angle advances 3000 degrees per second, about 8.3 cycles, and is wrapped back below
		// 360 by one subtraction.
		_peckingOscillationAngle += K_PECKING_SPEED * Time.deltaTime;
		if (_peckingOscillationAngle > 360.0f)
		{
			_peckingOscillationAngle -= 360.0f;
		}

		// Offset = 20·sin(angle): an angle of 90 gives 20 and an angle of 270 gives -20.
		float distancePerFrame = K_PECKING_AMPLITUDE * Mathf.Sin((_peckingOscillationAngle * Mathf.PI) / 180.0f);

		float ownPosx = this.gameObject.transform.position.x + (this.gameObject.GetComponent<BoxCollider2D>().size.x / 2.0f);
		ownPosx -= distancePerFrame;

		float distanceBetweenMeAndTarget = (_currentTarget.transform.position.x - (_currentTarget.GetComponent<BoxCollider2D>().size.x / 2.0f)) - ownPosx;
		// If the gap left after the offset exceeds the amplitude, the excess is added to the step.
		// For example, with a front edge at 40, an offset of 0 and the target's back edge at 70,
		// the gap is 30 and the step becomes 10, closing the gap to 20.
		if (distanceBetweenMeAndTarget > K_PECKING_AMPLITUDE) //checks if I'll reach him within this frame
		{
			distancePerFrame += distanceBetweenMeAndTarget - K_PECKING_AMPLITUDE;
		}

		// Only x changes; y is kept as it is.
		this.gameObject.transform.position = new Vector2(this.gameObject.transform.position.x + distancePerFrame, this.gameObject.transform.position.y);
	}

	public void Pause(bool aPause)
	{
		_paused = aPause;

		// The pause flag is passed on to whichever timer components are present, so they pause
		// along with the Update logic.
		if (this.gameObject.GetComponent<WoodpeckerLockingTimer>() != null)
		{
			this.gameObject.GetComponent<WoodpeckerLockingTimer>().Pause(aPause);
		}
		if (this.gameObject.GetComponent<WoodpeckerPeckingTimer>() != null)
		{
			this.gameObject.GetComponent<WoodpeckerPeckingTimer>().Pause(aPause);
		}
	}
}
