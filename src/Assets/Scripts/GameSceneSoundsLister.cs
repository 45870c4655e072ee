/*
 * Audio clips for game-scene effects such as boosts, knockouts and swaps, assigned in the
 * inspector and exposed as public fields.
 */
using UnityEngine;

public class GameSceneSoundsLister : MonoBehaviour 
{
	public AudioClip SfxBoost;
	public AudioClip SfxSlow;
	
	public AudioClip SfxKnockout;
	public AudioClip SfxSwap;
	public AudioClip SfxGhost;
	public AudioClip SfxFinalSprint;
	
	public AudioClip SfxEvilTwinRevealed;
	public AudioClip SfxBlockerFlipping;
    public AudioClip SfxWoodpeckerKnocking;
    public AudioClip SfxCrashDummyDestruction;
}
