/*
 * Shows one level slot in the level grid: a number, a star counter, a tutorial marker and a locked
 * or unlocked background. Awake finds the Number, StarCounter and TutorialMarker children, so
 * Initialize, which styles them from the Level and the lock state, must run after it. A tap always
 * plays the button's sound. For an unlocked level, it then waits until the sound stops and sends
 * OnButtonTap with the Level to the parent object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
   public const float   K_DISABLED_TRANSPARENCY_LEVEL = 0.3f;

   private Level        _level;
   private bool         _locked;
   private GameObject   _numberTextObject;
   private GameObject   _starCounterObject;
   private GameObject   _tutorialMarkerObject;

   private Sprite       _unlockedSprite;
   private Sprite       _lockedSprite;

   // INIT
   private void Awake()
   {
      foreach(Transform child in transform)
      {
         if(child.name == "Number")
         {
            _numberTextObject = child.gameObject;
         }
         if(child.name == "StarCounter")
         {
            _starCounterObject = child.gameObject;
         }
         if(child.name == "TutorialMarker")
         {
            _tutorialMarkerObject = child.gameObject;
         }
      }
   }

   /// <summary>
   /// aNumber is the text shown on the button. The Level supplies the stars, world, style and
   /// tutorial.
   /// </summary>
   public void Initialize(string aNumber, bool aLocked, Level aLevel, Sprite aUnlockedSprite, Sprite aLockedSprite)
   {
      _locked = aLocked;
      _level = aLevel;

      _unlockedSprite = aUnlockedSprite;
      _lockedSprite = aLockedSprite;
      
      _numberTextObject.GetComponent<Text>().text = aNumber;
      _starCounterObject.GetComponent<LevelButtonStarCounter>().SetStars(_level.GetStarPotential(), _level.GetStarRating(), _level.GetWorld(), _locked, _level.GetStyle());

      // Levels without a tutorial hide the marker. Otherwise its active state is left as the scene
      // set it.
      if(_level.GetTutorial() == TutorialsEnum.Tutorial_None)
      {
         _tutorialMarkerObject.SetActive(false);
      }
      
      // Locked buttons hide the number, grey the marker and disable the Button component. Turbo
      // levels get a darker grey.
      if(_locked)
      {
         GetComponent<Image>().sprite = _lockedSprite;
         _numberTextObject.GetComponent<Text>().enabled = false;
         if(_level.GetStyle() != LevelStylesEnum.turbo)
         {
            _tutorialMarkerObject.GetComponent<Image>().color = new Color(194.0f/256.0f, 184.0f/256.0f, 175.0f/256.0f);
         }
         else
         {
            _tutorialMarkerObject.GetComponent<Image>().color = new Color(160.0f/256.0f, 152.0f/256.0f, 145.0f/256.0f);
         }
         GetComponent<Button>().enabled = false;
      }
      else
      {
         GetComponent<Image>().sprite = _unlockedSprite;
         _numberTextObject.GetComponent<Text>().enabled = true;
         // Unlocked turbo levels use dark text and a dark marker, while other styles use white.
         if(_level.GetStyle() != LevelStylesEnum.turbo)
         {
            _numberTextObject.GetComponent<Text>().color = Color.white;
            _tutorialMarkerObject.GetComponent<Image>().color = Color.white;
         }
         else
         {
            _numberTextObject.GetComponent<Text>().color = new Color(59.0f/256.0f, 56.0f/256.0f, 53.0f/256.0f);
            _tutorialMarkerObject.GetComponent<Image>().color = new Color(59.0f/256.0f, 56.0f/256.0f, 53.0f/256.0f);
         }
         GetComponent<Button>().enabled = true;
      }
   }

   // CALLBACKS
   public void OnTap()
   {
      GetComponent<AudioSource>().Play();
      if(!_locked)
      {
         // The coroutine is started by its name, so this string must match the method name below.
         StartCoroutine("WaitForEndOfSoundAndSendTapMessage");
      }
   }

   private IEnumerator WaitForEndOfSoundAndSendTapMessage()
   {
      // Yields once per frame while the clip plays, so the message goes out only after the sound
      // ends.
      while (GetComponent<AudioSource>().isPlaying)
      {
         yield return false;
      }
      // Sent to the direct parent, which needs an OnButtonTap handler that accepts a Level.
      gameObject.transform.parent.gameObject.SendMessage("OnButtonTap", _level);
   }

   // GETTERS
   public Level GetLevel()
   {
      return _level;
   }
}
