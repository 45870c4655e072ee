/*
 * Sets up one tutorial menu button. On Start it asks GameData whether its tutorial is available,
 * then picks the normal or locked sprite, the label colour and whether the Button component
 * reacts. It then fills the label from the current localization; a few entries also set the font
 * size. A click always plays the button's sound. For an available tutorial, a coroutine waits for
 * the sound to stop and then sends OnTutorialButton with this button's enum to the
 * TutorialsMenuManager object, which loads the matching scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialsMenuButton : MonoBehaviour
{
	/// <summary>
	/// Availability cached at Start; OnTutorialButton reads it before passing the tap on.
	/// </summary>
	private bool _isEnabled;
	public TutorialsEnum TutorialEnum;
	/// <summary>
	/// Index 0 is used when available and index 2 when locked; index 1 is not read here, so at
	/// least three sprites are needed.
	/// </summary>
	public Sprite[] ButtonSprites;

	// Use this for initialization
	void Start()
	{
		// The first child must carry the label Text. Both branches enable it, and they differ only
		// in sprite, colour and whether the Button component is enabled.
		if (GameObject.Find("GameData").GetComponent<GameData>().GetTutorialAvailability(TutorialEnum))
		{
			this.gameObject.GetComponent<Image>().sprite = ButtonSprites[0];
            this.gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
			this.gameObject.transform.GetChild(0).GetComponent<Text>().enabled = true;
			_isEnabled = true;
			this.GetComponent<Button>().enabled = true;
		}
		else
		{
			this.gameObject.GetComponent<Image>().sprite = ButtonSprites[2];
			// Locked buttons get a fixed non-white label colour instead of white.
			this.gameObject.transform.GetChild(0).GetComponent<Text>().color = new Color(0.7578125f, 0.71875f, 0.68359375f);
			this.gameObject.transform.GetChild(0).GetComponent<Text>().enabled = true;
			_isEnabled = false;
			this.GetComponent<Button>().enabled = false;
		}
		
		// The label is filled after the state setup, so locked and available buttons both get
		// localized text.
		RefreshButtonLocalization();
	}

	private void RefreshButtonLocalization()
	{
		LocalizationScriptableObject localization = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization;
		// Only the Swap, Ghost hazard, Evil twin, Woodpecker and Crash dummy cases also set
		// fontSize; every other case keeps the size the Text already has.
		switch (TutorialEnum)
		{
			case TutorialsEnum.Tutorial_HowToPlay:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.HowToPlayButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Hazard_Knockout:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.KnockoutButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Character_Champion:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.ChampionButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Hazard_Swap:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.SwapButtonLabel;
				this.gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = localization.SwapButtonLabelFontSize;
				break;
			case TutorialsEnum.Tutorial_Flyers:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.FlyersButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Hazard_Ghost:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.GhostHazardButtonLabel;
				this.gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = localization.GhostHazardButtonLabelFontSize;
				break;
			case TutorialsEnum.Tutorial_Obstacles:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.ObstaclesButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Night:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.NightTimeButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Character_Twin:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.EvilTwinButtonLabel;
				this.gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = localization.EvilTwinButtonLabelFontSize;
				break;
			case TutorialsEnum.Tutorial_Character_Blocker:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.TrafficConeButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Character_Ghost:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.GhostCharacterButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Character_Woodpecker:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.WoodpeckerButtonLabel;
				this.gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = localization.WoodpeckerButtonLabelFontSize;
				break;
			case TutorialsEnum.Tutorial_TurboRace:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.TurboRaceButtonLabel;
				break;
			case TutorialsEnum.Tutorial_Character_CrashDummy:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.CrashDummyButtonLabel;
				this.gameObject.transform.GetChild(0).GetComponent<Text>().fontSize = localization.CrashDummyButtonLabelFontSize;
				break;
			case TutorialsEnum.Tutorial_Character_Mirror:
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = localization.YinyangButtonLabel;
				break;
			default:
				// Any enum value without a case here gets the placeholder label "???".
				this.gameObject.transform.GetChild(0).GetComponent<Text>().text = "???";
				break;
		}
	}

	public void OnTutorialButton()
	{
		// The sound plays before the availability check, so every click is heard.
		this.GetComponent<AudioSource>().Play();
		if (_isEnabled)
		{
			// Stopping by name first (it was started by name) means repeated clicks during the
			// sound restart the wait instead of stacking waits, so one burst of clicks sends one
			// message.
			StopCoroutine("WaitForEndOfSoundAndSendTapMessage");
			StartCoroutine("WaitForEndOfSoundAndSendTapMessage");
		}
	}

	IEnumerator WaitForEndOfSoundAndSendTapMessage()
	{
		// Each yield waits one frame; the loop re-checks the AudioSource every frame and sends the
		// message once it has stopped.
		while(this.gameObject.GetComponent<AudioSource>().isPlaying)
		{
			yield return false;
		}
		GameObject.Find("TutorialsMenuManager").SendMessage("OnTutorialButton",TutorialEnum);
	}
}
