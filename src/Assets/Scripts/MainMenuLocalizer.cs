/*
 * Applies the current language to the main menu. Awake reads the localization asset from the
 * GameData object and sets each episode title image. The Set methods fill popup texts from the
 * asset, and descriptions pass through Regex.Unescape so stored escape sequences become real
 * characters. The getters hand out the play button sprites.
 */
using System.Text.RegularExpressions; // For Unescape method
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLocalizer : MonoBehaviour
{
   private LocalizationScriptableObject _localization;
   public GameObject[] EpisodeTitles; // P1
   public Text _lockedPopupTitle;
   public Text _lockedPopupDescription;
   public Text _lockedPopupOkButtonText;
   public Text _socialNotConnectedPopupDescription;
   public Text _socialNotConnectedPopupOkButtonText;
   
   // INIT
   private void Awake()
   {
      _localization = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization;

      for(int i = 0; i < EpisodeTitles.Length; i++)
      {
         // EpisodeLabels needs at least as many entries as EpisodeTitles.
         EpisodeTitles[i].GetComponent<Image>().sprite = _localization.EpisodeLabels[i];
      }
   }

   // CALLS
   public void SetLockedEpisodePopupLocalization()
   {
      _lockedPopupTitle.text = _localization.LockedEpisodePopupTitle;
      _lockedPopupTitle.fontSize = _localization.LockedEpisodePopupTitleFontSize;
      _lockedPopupDescription.text = Regex.Unescape(_localization.LockedEpisodePopupDescription);
      _lockedPopupOkButtonText.text = _localization.LockedEpisodePopupOkButton;
   }

   public void SetSocialNotConnectedPopupLocalization()
   {
      _socialNotConnectedPopupDescription.text = Regex.Unescape(_localization.SocialNotConnectedPopupDescription);
      // Reuses the locked-episode OK text for this popup.
      _socialNotConnectedPopupOkButtonText.text = _localization.LockedEpisodePopupOkButton;
   }

   public void SetUnavailablePurchasePopupLocalization()
   {
      // Fixed English strings that are not read from the asset.
      _lockedPopupTitle.text = "SORRY!";
      _lockedPopupDescription.text = "Store purchases are not available yet.";
      _lockedPopupOkButtonText.text = "OK";
   }

   // GETTERS
   public Sprite GetPlayButtonWordSprite()
   {
      return _localization.PlayButtonWord;
   }

   public Sprite GetPlayButtonFreeTagSprite()
   {
      return _localization.LockedPlayButtonFreeTag;
   }
}
