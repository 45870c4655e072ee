/*
 * Fills one tutorial screen's labels from the current localization asset, which is read once at
 * Start from the GameData object found by name. TutorialName picks which set of localized strings
 * is used, and for the how-to-play tutorial IsStep2 further picks between its two steps. Each case
 * writes only the labels it needs, so a screen only has to wire up the Text fields its own
 * tutorial uses; the others are never touched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class TutorialsLocalizer : MonoBehaviour {
    /// <summary>
    /// Set per scene object and chooses the switch branch in Start; a value with no case leaves
    /// every label as authored.
    /// </summary>
    public TutorialsEnum TutorialName;
    public Text Title;
    public Text Description1;
    public Text Description2;
    /// <summary>
    /// Only read for Tutorial_HowToPlay: false fills step 1's subtitle and both character labels,
    /// true fills just step 2's subtitle.
    /// </summary>
    public bool IsStep2;
    public Text Subtitle;
    public Text BadGuys;
    public Text GoodGuy;

	void Start () {
        LocalizationScriptableObject localization = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization;

        // Title is written in every handled case, so it must be assigned for any tutorial that
        // does not fall to default.
        switch (TutorialName) {
            case TutorialsEnum.Tutorial_HowToPlay:
                Title.text = localization.HowToPlayTitle;
                if (!IsStep2) {
                    Subtitle.text = localization.HowToPlayStep1Subtitle;
                    BadGuys.text = localization.HowToPlayStep1BadGuys;
                    GoodGuy.text = localization.HowToPlayStep1GoodGuy;
                }
                else {
                    // Step 2's subtitle goes through Regex.Unescape so stored escapes such as \n
                    // become real newlines; step 1's strings are shown exactly as stored.
                    Subtitle.text = Regex.Unescape(localization.HowToPlayStep2Subtitle);
                }
            break;


            case TutorialsEnum.Tutorial_Hazard_Knockout:
                Title.text = localization.KnockoutTitle;
                Description1.text = localization.KnockoutDescription;
            break;

            case TutorialsEnum.Tutorial_Character_Champion:
                Title.text = localization.ChampionTitle;
                Description1.text = localization.ChampionDescription1;
                Description2.text = localization.ChampionDescription2;
            break;

            case TutorialsEnum.Tutorial_Hazard_Swap:
                Title.text = localization.SwapTitle;
                // Like the ghost hazard case below, this single description is unescaped, while
                // the two-description tutorials use their strings as stored.
                Description1.text = Regex.Unescape(localization.SwapDescription);
            break;

            case TutorialsEnum.Tutorial_Flyers:
                Title.text = localization.FlyersTitle;
                Description1.text = localization.FlyersDescription1;
                Description2.text = localization.FlyersDescription2;
            break;

            case TutorialsEnum.Tutorial_Hazard_Ghost:
                Title.text = localization.GhostHazardTitle;
                Description1.text = Regex.Unescape(localization.GhostHazardDescription);
            break;

            case TutorialsEnum.Tutorial_Obstacles:
                Title.text = localization.ObstaclesTitle;
                Description1.text = localization.ObstaclesDescription1;
                Description2.text = localization.ObstaclesDescription2;
            break;

            case TutorialsEnum.Tutorial_Night:
                Title.text = localization.NightTimeTitle;
                Description1.text = localization.NightTimeDescription1;
                Description2.text = localization.NightTimeDescription2;
                // Only this label's font size is overridden; the other labels keep their authored
                // sizes.
                Description2.fontSize = localization.NightTimeDescription2FontSize;
            break;

            case TutorialsEnum.Tutorial_Character_Twin:
                Title.text = localization.EvilTwinTitle;
                Description1.text = localization.EvilTwinDescription1;
                Description2.text = localization.EvilTwinDescription2;
            break;

            case TutorialsEnum.Tutorial_Character_Blocker:
                Title.text = localization.TrafficConeTitle;
                Description1.text = localization.TrafficConeDescription1;
                Description2.text = localization.TrafficConeDescription2;
            break;

            // Reads the GhostCharacter entries, which are separate from the GhostHazard entries
            // used by Tutorial_Hazard_Ghost.
            case TutorialsEnum.Tutorial_Character_Ghost:
                Title.text = localization.GhostCharacterTitle;
                Description1.text = localization.GhostCharacterDescription1;
                Description2.text = localization.GhostCharacterDescription2;
                break;

            case TutorialsEnum.Tutorial_Character_Woodpecker:
                Title.text = localization.WoodpeckerTitle;
                Description1.text = localization.WoodpeckerDescription1;
                Description2.text = localization.WoodpeckerDescription2;
                break;

            // A single-description tutorial like Knockout, so Description2 is not written.
            case TutorialsEnum.Tutorial_TurboRace:
                Title.text = localization.TurboRaceTitle;
                Description1.text = localization.TurboRaceDescription;
                break;

            case TutorialsEnum.Tutorial_Character_CrashDummy:
                Title.text = localization.CrashDummyTitle;
                Description1.text = localization.CrashDummyDescription1;
                // Font size comes from the asset, as for Night's Description2 and the Mirror case.
                Description1.fontSize = localization.CrashDummyDescription1FontSize;
                Description2.text = localization.CrashDummyDescription2;
                break;

            case TutorialsEnum.Tutorial_Character_Mirror:
                // Tutorial_Character_Mirror takes its strings from the Yinyang entries.
                Title.text = localization.YinyangTitle;
                Description1.text = localization.YinyangDescription1;
                Description1.fontSize = localization.YinyangDescription1FontSize;
                Description2.text = localization.YinyangDescription2;
                break;

            // Any other tutorial value falls through with no label changed.
            default:
            break;
        }
    }
}
