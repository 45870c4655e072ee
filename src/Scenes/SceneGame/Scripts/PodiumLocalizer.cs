/*
 * Pushes the current language's strings, font sizes and sprites into the podium scene's popups,
 * tags and high-score stamp once at Start. It takes them from the localization asset held by the
 * GameData object, found by name. Start caches that asset in _localization, and
 * SetNewEpisodePopupDescription later reuses it to build the new-episode text, so that method must
 * only be called after Start has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class PodiumLocalizer : MonoBehaviour {
    public GameObject NewHighscoreStamp;

    public GameObject LastRacerTag;
    public Text LastRacerPopupTitle1;
    public Text LastRacerPopupTitle2;
    public Text LastRacerPopupDescription;
    public Text LastRacerPopupOkButtonLabel;

    public GameObject CrashingTag;
    public Text CrashingPopupTitle1;
    public Text CrashingPopupTitle2;
    public Text CrashingPopupDescription;
    public Text CrashingPopupOkButtonLabel;

    public Text NewEpisodePopupTitle;
    public Text NewEpisodePopupDescription;
    public Text NewEpisodePopupOkButtonLabel;

    /// <summary>
    /// Assigned only in Start; SetNewEpisodePopupDescription reads it, so calling that method
    /// earlier would dereference null.
    /// </summary>
    private LocalizationScriptableObject _localization;

	void Start () {
        _localization = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization;

        // ui
        NewHighscoreStamp.GetComponent<Image>().sprite = _localization.NewHighscoreStamp;

        LastRacerPopupTitle1.text = _localization.LastRacerPopupTitle1;
        LastRacerPopupTitle2.text = _localization.LastRacerPopupTitle2;
        // The check reads the label after assignment, so an empty localized second title collapses
        // the two-line layout: title1 moves to the midpoint of both labels' y positions (y 40 and
        // -20 give 10), with x unchanged.
        if (LastRacerPopupTitle2.text == string.Empty) {
            // if there's no title2, shift text title1 down to center position
            float centeringShift = (LastRacerPopupTitle1.rectTransform.anchoredPosition.y + LastRacerPopupTitle2.rectTransform.anchoredPosition.y) / 2;
            LastRacerPopupTitle1.rectTransform.anchoredPosition = new Vector2(LastRacerPopupTitle1.rectTransform.anchoredPosition.x, centeringShift);
        }
        // Regex.Unescape turns escape sequences stored in the asset, such as \n, into real
        // characters so the description breaks onto its intended lines.
        LastRacerPopupDescription.text = Regex.Unescape(_localization.LastRacerPopupDescription);
        LastRacerPopupDescription.fontSize = _localization.LastRacerPopupDescriptionFontSize;
        LastRacerPopupOkButtonLabel.text = _localization.LastRacerPopupOkButton;

        LastRacerTag.GetComponent<SpriteRenderer>().sprite = _localization.LastRacerTag;


        CrashingPopupTitle1.text = _localization.CrashingPopupTitle1;
        CrashingPopupTitle1.fontSize = _localization.CrashingPopupTitle1FontSize;
        CrashingPopupTitle2.text = _localization.CrashingPopupTitle2;
        // Same centering as the last-racer popup, applied after title1's font size has been set.
        if (CrashingPopupTitle2.text == string.Empty) {
            // if there's no title2, shift text title1 down to center position
            float centeringShift = (CrashingPopupTitle1.rectTransform.anchoredPosition.y + CrashingPopupTitle2.rectTransform.anchoredPosition.y) / 2;
            CrashingPopupTitle1.rectTransform.anchoredPosition = new Vector2(CrashingPopupTitle1.rectTransform.anchoredPosition.x, centeringShift);
        }

        CrashingPopupDescription.text = Regex.Unescape(_localization.CrashingPopupDescription);
        CrashingPopupDescription.fontSize = _localization.CrashingPopupDescriptionFontSize;
        CrashingPopupOkButtonLabel.text = _localization.CrashingPopupOkButton;

        CrashingTag.GetComponent<SpriteRenderer>().sprite = _localization.CrashingTag;

        NewEpisodePopupTitle.text = _localization.NewEpisodePopupTitle;
        NewEpisodePopupTitle.fontSize = _localization.NewEpisodePopupTitleFontSize;
        NewEpisodePopupOkButtonLabel.text = _localization.NewEpisodePopupOkButton;
    }

    /// <summary>
    /// Start leaves this description untouched and it is filled only here; the displayed episode
    /// number is the enum's integer value plus one.
    /// </summary>
    public void SetNewEpisodePopupDescription(WorldsEnum aWorld, bool isToBuy) {
        if (isToBuy) {
            NewEpisodePopupDescription.fontSize = _localization.NewEpisodePopupToBuyDescriptionFontSize;
            // Built as part1, a space, the number, then part2: world value 2 gives part1 + " 3" +
            // part2, with no space added before part2.
            NewEpisodePopupDescription.text = Regex.Unescape(_localization.NewEpisodePopupToBuyDescriptionPart1) + " " + ((int)(aWorld) + 1).ToString() + Regex.Unescape(_localization.NewEpisodePopupToBuyDescriptionPart2);
        }
        else {  //unlocked
            NewEpisodePopupDescription.fontSize = _localization.NewEpisodePopupUnlockedDescriptionFontSize;
            // Only the first digit of the number is kept, since Replace takes a single char; every
            // 'X' in the unescaped text becomes that digit.
            char unlockedWorldChar = ((int)aWorld + 1).ToString()[0];
            string descriptionString = Regex.Unescape(_localization.NewEpisodePopupUnlockedDescription);
            NewEpisodePopupDescription.text = descriptionString.Replace('X', unlockedWorldChar);
        }
    }
}
