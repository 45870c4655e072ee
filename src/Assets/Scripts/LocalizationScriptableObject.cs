/*
 * Defines an asset type that holds one language's texts, sprites and font sizes for menus,
 * options, tutorials and popups. CreateAssetMenu lets such assets be created from the editor, with
 * localization_ as the default file name. MainMenuLocalizer and OptionsLocalizer read these public
 * fields from GameData.CurrentLocalization and copy them into UI Text and Image components. The
 * class holds data only and has no logic. Each font size field sits next to the string whose Text
 * it sizes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "localization_", menuName = "Tiny Derby/Localization", order = 1)]
public class LocalizationScriptableObject : ScriptableObject
{
   // MAIN MENU TEXTS
   public Sprite PlayButtonWord;
   /// <summary>
   /// MainMenuLocalizer assigns these by index to its EpisodeTitles, so this array needs at least
   /// as many entries.
   /// </summary>
   public Sprite[] EpisodeLabels; // P1
   public string LockedEpisodePopupTitle;
   /// <summary>
   /// Applied together with the title by SetLockedEpisodePopupLocalization.
   /// </summary>
   public int    LockedEpisodePopupTitleFontSize;
   /// <summary>
   /// Shown after Regex.Unescape, so escape sequences such as \n become real line breaks.
   /// </summary>
   public string LockedEpisodePopupDescription;
   /// <summary>
   /// Also used as the OK text of the social and restore popups.
   /// </summary>
   public string LockedEpisodePopupOkButton;
   /// <summary>
   /// Unescaped before display, like the locked-episode description.
   /// </summary>
   public string SocialNotConnectedPopupDescription;
   /// <summary>
   /// Returned by MainMenuLocalizer.GetPlayButtonFreeTagSprite.
   /// </summary>
   public Sprite LockedPlayButtonFreeTag;

    // OPTIONS TEXTS
   public string SelfCredit;
   /// <summary>
   /// Shown as the audio title in the options popup.
   /// </summary>
   public string AudioCreditsTitle;
   /// <summary>
   /// Shown as the thanks title in the options popup.
   /// </summary>
   public string ThanksCreditsTitle;
   public string MusicButtonLabel;
   public string SoundButtonLabel;
   public string OnValue;
   /// <summary>
   /// OnValue and OffValue are appended after a space to the music and sound labels.
   /// </summary>
   public string OffValue;
   /// <summary>
   /// OptionsLocalizer shows only the label that matches the current language.
   /// </summary>
   public string LanguageButtonLabelEnglish;
   public string LanguageButtonLabelFrench;
   public string LanguageButtonLabelItalian;
   public string LanguageButtonLabelGerman;
   public string LanguageButtonLabelSpanish;
   public string LanguageButtonLabelChinese;
   public string RestorePurchasesButtonLabel;
   /// <summary>
   /// Applied as the font size of the restore button label.
   /// </summary>
   public int    RestorePurchasesButtonLabelFontSize;
   public string ResetGameButtonLabel;
   /// <summary>
   /// Applied as the font size of the reset button label.
   /// </summary>
   public int    ResetGameButtonLabelFontSize;
   public string ResetGamePopupTitle;
   /// <summary>
   /// Applied as the font size of the reset popup title.
   /// </summary>
   public int    ResetGamePopupTitleFontSize;
   /// <summary>
   /// Unescaped before display in the reset popup.
   /// </summary>
   public string ResetGamePopupDescription;
   public string ResetGamePopupOkButton;
   public string ResetGamePopupCancelButton;
   /// <summary>
   /// Applied as the font size of the reset popup's cancel label.
   /// </summary>
   public int    ResetGamePopupCancelButtonFontSize;
   /// <summary>
   /// Set as the options cheat button text.
   /// </summary>
   public string CheatButtonLabel;

   // Tutorials TEXTS
   public string TutorialsMenuTitle;
   public string HowToPlayButtonLabel;
   public string KnockoutButtonLabel;
   public string ChampionButtonLabel;
   public string SwapButtonLabel;
   public int SwapButtonLabelFontSize;
   public string TurboRaceButtonLabel;
   public string FlyersButtonLabel;
   public string ObstaclesButtonLabel;
   public string GhostHazardButtonLabel;
   public int    GhostHazardButtonLabelFontSize;
   public string NightTimeButtonLabel;
   
   // Toys tutorials
   public string EvilTwinButtonLabel;
   public int    EvilTwinButtonLabelFontSize;
   public string TrafficConeButtonLabel;
   public string WoodpeckerButtonLabel;
   public int    WoodpeckerButtonLabelFontSize;
   
   // Halloween Tutorials TEXTS
   public string GhostCharacterButtonLabel;
   public string CrashDummyButtonLabel;
   public int    CrashDummyButtonLabelFontSize;
   public string YinyangButtonLabel;

   // HOW TO PLAY POPUP
   public string HowToPlayTitle;
   public string HowToPlayStep1Subtitle;
   public string HowToPlayStep1BadGuys;
   public string HowToPlayStep1GoodGuy;
   public string HowToPlayStep2Subtitle;

   // TUTORIAL POPUP
   public string KnockoutTitle;
   public string KnockoutDescription;
   public string ChampionTitle;
   public string ChampionDescription1;
   public string ChampionDescription2;
   public string SwapTitle;
   public string SwapDescription;
   public string TurboRaceTitle;
   public string TurboRaceDescription;
   public string FlyersTitle;
   public string FlyersDescription1;
   public string FlyersDescription2;
   public string ObstaclesTitle;
   public string ObstaclesDescription1;
   public string ObstaclesDescription2;
   public string GhostHazardTitle;
   public string GhostHazardDescription;
   public string NightTimeTitle;
   public string NightTimeDescription1;
   public string NightTimeDescription2;
   public int    NightTimeDescription2FontSize;

   // Toys tutorials
   public string EvilTwinTitle;
   public string EvilTwinDescription1;
   public string EvilTwinDescription2;
   public string TrafficConeTitle;
   public string TrafficConeDescription1;
   public string TrafficConeDescription2;
   public string WoodpeckerTitle;
   public string WoodpeckerDescription1;
   public string WoodpeckerDescription2;

   // Halloween tutorials
   public string GhostCharacterTitle;
   public string GhostCharacterDescription1;
   public string GhostCharacterDescription2;
   public string CrashDummyTitle;
   public string CrashDummyDescription1;
   public int    CrashDummyDescription1FontSize;
   public string CrashDummyDescription2;
   public string YinyangTitle;
   public string YinyangDescription1;
   public int    YinyangDescription1FontSize;
   public string YinyangDescription2;

   // EPISODE BACKGROUNDS
   public Sprite FinalSprintLabel;

   // RESULTS POPUP
   public string PositionTagsSpriteName;
   public Sprite NewHighscoreStamp;
   
   public Sprite LastRacerTag;    // 1st small yellow rectangle (coherent)
   public string LastRacerPopupTitle1;
   public string LastRacerPopupTitle2;
   public string LastRacerPopupDescription;
   public int    LastRacerPopupDescriptionFontSize;
   public string LastRacerPopupOkButton;

   public Sprite CrashingTag;
   public string CrashingPopupTitle1;
   public int    CrashingPopupTitle1FontSize;
   public string CrashingPopupTitle2;
   public string CrashingPopupDescription;
   public int    CrashingPopupDescriptionFontSize;
   public string CrashingPopupOkButton;

   public string NewEpisodePopupTitle;
   public int    NewEpisodePopupTitleFontSize;
   public string NewEpisodePopupUnlockedDescription;
   public int    NewEpisodePopupUnlockedDescriptionFontSize;
   public string NewEpisodePopupToBuyDescriptionPart1;
   public string NewEpisodePopupToBuyDescriptionPart2;
   public int    NewEpisodePopupToBuyDescriptionFontSize;
   public string NewEpisodePopupOkButton;

   public string RestorePurchaseCompleted;
   public string RestorePurchaseFailed;
}
