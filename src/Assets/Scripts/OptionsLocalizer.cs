/*
 * Fills the options popup's texts from the current localization asset on Start, and again each
 * time ApplyLocalization is called. It reads the asset and the language from the GameData object
 * and the music and sound states from SoundManager. Each audio label is built from the localized
 * name, a space and the localized On or Off value. The language button shows the label for the
 * current language, and several labels also take a localized font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsLocalizer : MonoBehaviour
{
   // Options popup texts
   public Text SelfCredit;
   public Text AudioTitle;
   public Text MusicButtonLabel;
   public Text SoundButtonLabel;
   public Text LanguageButtonLabel;
   public Text RestoreButtonLabel;
   public Text RestorePopupButtonLabel;
   public Text ResetButtonLabel;
   public Text CheatButtonLabel;
   public Text ThanksTitle;
   public Text ResetPopupTitle;
   public Text ResetPopupDescription;
   public Text ResetPopupYes;
   public Text ResetPopupNo;

   private void Start()
   {
      // ApplyLocalization rewrites every label, so calling it again refreshes them all from the
      // current state.
      ApplyLocalization();
   }

   public void ApplyLocalization()
   {
      // Get data
      LocalizationScriptableObject localization = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization;
      GameData gameData = GameObject.Find("GameData").GetComponent<GameData>();

      SelfCredit.text = localization.SelfCredit;
      AudioTitle.text = localization.AudioCreditsTitle;

      string musicState;
      if(GameObject.Find("SoundManager").GetComponent<SoundManager>().IsMusicEnabled())
      {
         musicState = localization.OnValue;
      }
      else
      {
         musicState = localization.OffValue;
      }
      // For example, a label of Music and an OnValue of ON give Music ON.
      MusicButtonLabel.text = localization.MusicButtonLabel + " " + musicState;

       string soundState;
      if(GameObject.Find("SoundManager").GetComponent<SoundManager>().IsSoundEnabled())
      {
         soundState = localization.OnValue;
      }
      else
      {
         soundState = localization.OffValue;
      }
      SoundButtonLabel.text = localization.SoundButtonLabel + " " + soundState;

      // Only these six languages set the label. Any other value leaves the previous text in place.
      if(gameData.GetLanguage() == LocalizationsEnum.english)
      {
         LanguageButtonLabel.text = localization.LanguageButtonLabelEnglish;
      }
      else if(gameData.GetLanguage() == LocalizationsEnum.french)
      {
         LanguageButtonLabel.text = localization.LanguageButtonLabelFrench;
      }
      else if(gameData.GetLanguage() == LocalizationsEnum.italian)
      {
         LanguageButtonLabel.text = localization.LanguageButtonLabelItalian;
      }
      else if(gameData.GetLanguage() == LocalizationsEnum.german)
      {
         LanguageButtonLabel.text = localization.LanguageButtonLabelGerman;
      }
      else if(gameData.GetLanguage() == LocalizationsEnum.spanish)
      {
         LanguageButtonLabel.text = localization.LanguageButtonLabelSpanish;
      }
      else if(gameData.GetLanguage() == LocalizationsEnum.chinese)
      {
         LanguageButtonLabel.text = localization.LanguageButtonLabelChinese;
      }

      RestoreButtonLabel.text = localization.RestorePurchasesButtonLabel;
      RestoreButtonLabel.fontSize = localization.RestorePurchasesButtonLabelFontSize;
      // The restore popup reuses the locked-episode OK text.
      RestorePopupButtonLabel.text = localization.LockedEpisodePopupOkButton;

      ResetButtonLabel.text = localization.ResetGameButtonLabel;
      ResetButtonLabel.fontSize = localization.ResetGameButtonLabelFontSize;
      CheatButtonLabel.text = localization.CheatButtonLabel;

      ThanksTitle.text = localization.ThanksCreditsTitle;

      ResetPopupTitle.text = localization.ResetGamePopupTitle;
      ResetPopupTitle.fontSize = localization.ResetGamePopupTitleFontSize;
      // Unescape turns stored sequences such as \n into real line breaks.
      ResetPopupDescription.text = System.Text.RegularExpressions.Regex.Unescape(localization.ResetGamePopupDescription);
      ResetPopupYes.text = localization.ResetGamePopupOkButton;
      ResetPopupNo.text = localization.ResetGamePopupCancelButton;
      ResetPopupNo.fontSize = localization.ResetGamePopupCancelButtonFontSize;
   }
}
