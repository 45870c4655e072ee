/*
 * Moves a flying racer vertically. While racing it bobs on a sine wave around CruisingHeight. A
 * knockout makes it sink toward 160 below that height, and when the knockout completes it eases
 * back up, then resumes bobbing.
 */
using UnityEngine;

public class Flyer : Racer {
	bool _climbingBack = false;
	const float K_FALL_HEIGHT = 160.0f;

	protected override void UpdateY() {
		if(_Teleporting) {
			return;
		}
		
		if(!_Knockout) {
			if(_climbingBack) {
				float Factor = K_SPEED_VARIATION_DAMPING;
				// Within 10 units the easing factor becomes 0.2. Within 1 unit the flyer snaps to
				// CruisingHeight, and the angle resets to 0 so bobbing starts from the center.
				if(Mathf.Abs(transform.localPosition.y - CruisingHeight) < 10.0f) {
					Factor = 0.2f;
				}
				
				float YMove = (CruisingHeight - transform.localPosition.y) * Factor;
				transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + YMove);
					
				if(Mathf.Abs(transform.localPosition.y - CruisingHeight) < 1.0f) {
					_climbingBack = false;
					_OscillationAngle = 0.0f;
					transform.localPosition = new Vector2(transform.localPosition.x, CruisingHeight);
				}
			}
			else {
				_OscillationAngle += OscillationSpeed * Time.deltaTime;
				if(_OscillationAngle > 360.0f) {
					_OscillationAngle -= 360.0f;
				}
				transform.localPosition = new Vector2(transform.localPosition.x, CruisingHeight + OscillationAmplitude * Mathf.Sin(_OscillationAngle * Mathf.PI / 180.0f));
			}
		}
		else {
			// Each call covers 5% of the gap to the fall target. A flyer 40 above that target
			// moves down 2.
			float Factor = 0.05f;
			float YMove = -(transform.localPosition.y - (CruisingHeight - K_FALL_HEIGHT)) * Factor;
			transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + YMove);
		}
	}

	/// <summary>
	/// Zeroes speed and starts the climb back handled in UpdateY.
	/// </summary>
	public override void OnKnockoutCompleted() {
		_Knockout = false;
		_Speed = 0.0f;
		_climbingBack = true;
	}
}
