/*
 * Drives the swap-hazard tutorial page as a small state machine fed by input and by
 * animation-event callbacks. The first accepted tap hides the hazard symbol and starts the
 * animated sequence. When the consumable is hit, the two outer runners are held in place while
 * they scale down, their containers trade x positions, and the runners scale back up, resume
 * running and the sequence fades out. After that, either a tap or the end of the fade leaves the
 * page. The flags tapEnabled, isTeleporting, scalingUp and isTeleportingDone gate each callback,
 * so events reported by both runners act only once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialDirector_Swap : MonoBehaviour
{
	/// <summary>
	/// Set by OnTutorialPageComplete and OnRunnerScaleUpDone, and cleared whenever a tap or the
	/// fade-out is acted on, so one tap is handled per enable.
	/// </summary>
	private bool tapEnabled;
	private bool isAnimatedSequence;
	private bool isTeleporting;
	private bool isTeleportingDone;
	private bool scalingUp;
	/// <summary>
	/// X positions of runner1 and runner3 captured at the hit; LateUpdate pins the runners here
	/// until scaling up starts.
	/// </summary>
	private float stopPosition1;
	private float stopPosition2;
	public GameObject swapHazard_Symbol;
	public GameObject swapHazard_Consumable;
	public GameObject animatedSequence;
	public GameObject runner1;
	public GameObject runner2;
	public GameObject runner3;
	public GameObject runner1Container;
	public GameObject runner3Container;

	// Use this for initialization
	public void Start()
	{
		tapEnabled = false;
		isAnimatedSequence = false;
		isTeleporting = false;
		isTeleportingDone = false;
		scalingUp = false;
		// On iPhone X-type devices the tutorial canvas scaler's match value is moved to 0.36,
		// leaning the match toward width.
		if (Main.IsDeviceiPhoneX(true))
		{
			GameObject.Find("TutorialCanvas").GetComponent<CanvasScaler>().matchWidthOrHeight = 0.36f;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Clicks count only while tapEnabled; the first accepted click starts the animated
		// sequence and the next one leaves the page.
		if (Input.GetMouseButtonDown(0) && tapEnabled)
		{
			if (isAnimatedSequence)
			{
				tapEnabled = false;
				// With the tutorials menu or game scene loaded, the active scene is unloaded, and
				// music resumes only when returning to the tutorials menu; otherwise Main is told
				// to advance to the next tutorial.
				if (SceneManager.GetSceneByName("sceneTutorials").isLoaded || SceneManager.GetSceneByName("sceneGame").isLoaded)
				{
					SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
					if (SceneManager.GetSceneByName("sceneTutorials").isLoaded)
					{
						GameObject.Find("MusicPlayer").GetComponent<AudioSource>().Play();
					}
				}
				else
				{
					GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnTutorialNext");
				}
			}
			else
			{
				swapHazard_Symbol.SetActive(false);
				animatedSequence.SetActive(true);
				tapEnabled = false;
				isAnimatedSequence = true;
			}
		}
	}

	public void OnSwapHazardHit()
	{
		// isTeleportingDone makes the swap happen once; any later hit does nothing.
		if (!isTeleportingDone)
		{
			swapHazard_Consumable.GetComponent<Animator>().SetTrigger("Consume");
			isTeleporting = true;
			stopPosition1 = runner1.transform.position.x;
			runner1.GetComponent<Animator>().SetTrigger("ScaleDown");
			stopPosition2 = runner3.transform.position.x;
			runner3.GetComponent<Animator>().SetTrigger("ScaleDown");
		}
	}

	void LateUpdate()
	{
		// Unity runs LateUpdate after animators update, so writing x here cancels any horizontal
		// motion from this frame and keeps both runners still while they scale down.
		if (isTeleporting && !scalingUp)
		{
			runner1.transform.position = new Vector2(stopPosition1, runner1.transform.position.y);
			runner3.transform.position = new Vector2(stopPosition2, runner3.transform.position.y);
		}
	}

	public void OnMainSymbolAnimationDone()
	{
		GameObject.Find("Text_Title").GetComponent<Animator>().SetTrigger("Show");
	}

	public void OnMainTitleAnimationDone()
	{
		GameObject.Find("Text_Description").GetComponent<Animator>().SetTrigger("Show");
	}

	public void OnRunnerScaleDownDone()
	{
		// Both runners report this event; the scalingUp guard makes the swap run only once.
		if(scalingUp)
		{
			return;
		}
		scalingUp = true;
		// Both x values are read before either container moves. For example, with runner1 at x=-2
		// and runner3 at x=3, runner1Container goes to 3 and runner3Container goes to -2, and
		// zeroing each runner's local x centres it on its moved container.
		float tempPosition1X = runner1.transform.position.x;
		float tempPosition2X = runner3.transform.position.x;
		runner1Container.transform.position = new Vector2(tempPosition2X, runner1Container.transform.position.y);
		runner1.transform.localPosition = new Vector2(0.0f, runner1.transform.localPosition.y);
		runner1.GetComponent<Animator>().SetTrigger("ScaleUp");
		runner3Container.transform.position = new Vector2(tempPosition1X, runner3Container.transform.position.y);
		runner3.transform.localPosition = new Vector2(0.0f, runner3.transform.localPosition.y);
		runner3.GetComponent<Animator>().SetTrigger("ScaleUp");
	}

	public void OnRunnerScaleUpDone()
	{
		// Only the first report after a swap gets through, because isTeleporting is cleared here.
		if (!isTeleporting)
		{
			return;
		}

		isTeleporting = false;
		isTeleportingDone = true;
		scalingUp = false;
		runner1.GetComponent<Animator>().SetTrigger("ResumeRunning");
		runner3.GetComponent<Animator>().SetTrigger("ResumeRunning");
		// Enabling taps here lets a click leave before the fade ends; the fade-out callback checks
		// the same flag, so only one of the two exit paths runs.
		tapEnabled = true;
		animatedSequence.GetComponent<Animator>().SetTrigger("FadeOut");
	}

	public void OnAnimationSequenceFadeOutDone()
	{
		// A tap already handled the exit, so the end of the fade does nothing.
		if (!tapEnabled)
		{
			return;
		}
		tapEnabled = false;
		if (SceneManager.GetSceneByName("sceneTutorials").isLoaded || SceneManager.GetSceneByName("sceneGame").isLoaded)
		{
			SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().name);
			if(SceneManager.GetSceneByName("sceneTutorials").isLoaded)
			{
				GameObject.Find("MusicPlayer").GetComponent<AudioSource>().Play();
			}
		}
		else
		{
			GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnTutorialNext");
		}
	}

	public void OnTutorialPageComplete()
	{
		tapEnabled = true;
	}
}
