/*
 * Runs one hazard picker button, which holds a hazard type and a remaining count and switches
 * sprites and counter text between selected, unselected and disabled looks. Initialize must run
 * first, because it finds the Center and Counter children and receives the sprite list that
 * RefreshVisual indexes. A tap on a usable button plays its sound and sends OnButtonTap to the
 * object named HazardPanel, which answers by calling Select on every button. Select, Spend and
 * SetEnable each end in RefreshVisual, which also forces the button into the disabled state once
 * its count is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HazardButton : MonoBehaviour
{
   private TrackNodesEnum  _type;
   /// <summary>
   /// Remaining uses of this hazard. Spend lowers it by one and never takes it below zero.
   /// </summary>
   private int             _count;
   private bool            _selected;         // If selected, display full color. If not selected - lighter color.
   private bool            _disabled;         // If no instances left, cannot be selected, disabled interactions.

   private GameObject      _centerObject;
   private GameObject      _countTextObject;

   /// <summary>
   /// Six sprites in a fixed order: 0 selected frame, 1 normal frame, 2 disabled frame, 3 selected
   /// center, 4 normal center, 5 disabled center. HazardPanel.AddButton builds the list in this
   /// order.
   /// </summary>
   private List<Sprite>    _sprites;
   
   // INIT
   public void Initialize(TrackNodesEnum aType, int aCount, List<Sprite> aSprites)
   {
      _type             = aType;
      _count            = aCount;
      _sprites          = aSprites;

      _selected         = false;
      _disabled         = false;

      // Identify game objects
      foreach(Transform child in transform)
      {
         if(child.name == "Center")
         {
            _centerObject = child.gameObject;
         }
         if(child.name == "Counter")
         {
            _countTextObject = child.gameObject;
         }
         if(child.name == "Label")
         {
            // The Label child is hidden on every button this method sets up.
            child.gameObject.SetActive(false);
         }
      }

      // Draws the first look. A starting count of zero makes the button disabled right away.
      RefreshVisual();
   }

   // CALLBACKS
   public void OnTap()
   {
      // Taps on an empty or disabled button are ignored, so the panel is never asked to select
      // one.
      if(_count > 0 && !_disabled)
      {
         if(!_selected) // only play sound when selecting, not when reselecting
         {
            gameObject.GetComponent<AudioSource>().Play();
         }
         // Selection is decided by the panel: its handler calls Select on this button and on every
         // other one.
         GameObject.Find("HazardPanel").SendMessage("OnButtonTap", gameObject); // Send message to parent object
      }
   }

   public void Select(bool aSelect)
   {
      // Selecting an empty or disabled button still leaves it unselected, because RefreshVisual
      // clears _selected in that branch.
      _selected = aSelect;
      RefreshVisual();
   }

   // GETTERS
   public int Spend()
   {
      // The returned value is the count after spending. For example, a count of 1 returns 0, and
      // the refresh switches the button to its disabled look.
      if(_count > 0)
      {
         _count--;
      }
      RefreshVisual();
      return _count;
   }

   public void SetEnable(bool aIsEnabled)
   {
      // The flag is the inverse of the argument. With a count of zero, SetEnable(true) still ends
      // disabled, because RefreshVisual sets _disabled again.
      _disabled = !aIsEnabled;
      RefreshVisual();
   }

   public TrackNodesEnum GetHazardType()
   {
      return _type;
   }

   public int GetCount()
   {
      return _count;
   }

   // VISUAL METHODS
   private void RefreshVisual()
   {
      Color textColor = _countTextObject.GetComponent<Text>().color; // useful to store the alpha value of the counter text after
      
      // If available (count > 0) and enabled (not disabled)
      if(_count > 0 && !_disabled)
      {
         // If selected
         if(_selected)
         {
            _centerObject.GetComponent<Image>().sprite = _sprites[3];
            gameObject.GetComponent<Image>().sprite = _sprites[0];
            _countTextObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
         }
         else // not selected
         {
            _centerObject.GetComponent<Image>().sprite = _sprites[4];
            gameObject.GetComponent<Image>().sprite = _sprites[1];
            _countTextObject.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
         }
      }
      else // no instances remaining (count == 0) OR disabled: cannot be selected
      {
         // These flags persist, so the button stays disabled until SetEnable(true) is called while
         // the count is positive.
         _selected = false;
         _disabled = true;
         _centerObject.GetComponent<Image>().sprite = _sprites[5];
         gameObject.GetComponent<Image>().sprite = _sprites[2];
         // Keeps the text's RGB but sets alpha to zero, which hides the counter.
         _countTextObject.GetComponent<Text>().color = new Color(textColor.r, textColor.g, textColor.b, 0.0f);
      }
      // The number is written in every state, even while it is transparent.
      _countTextObject.GetComponent<Text>().text = _count.ToString();
   }

   private Color GetHazardColor(TrackNodesEnum aType)
   {
      Color col = new Color(0, 0, 0, 1);
      switch(aType)
      {
         case TrackNodesEnum.boost:
            col = new Color(  69.0f /   255.0f,   182.0f /   255.0f,    73.0f /   255.0f,    1.0f);
            break;

         case TrackNodesEnum.slow:
            col = new Color( 248.0f /   255.0f,   152.0f /   255.0f,    29.0f /   255.0f,    1.0f);
            break;

         case TrackNodesEnum.knockout:
            col = new Color( 239.0f /   255.0f,    60.0f /   255.0f,    36.0f /   255.0f,    1.0f);
            break;

         case TrackNodesEnum.swap:
            col = new Color(  64.0f /   255.0f,   105.0f /   255.0f,   178.0f /   255.0f,    1.0f);
            break;

         case TrackNodesEnum.ghost:
            col = new Color( 168.0f /   255.0f,    58.0f /   255.0f,   112.0f /   255.0f,    1.0f);
            break;

         default:
            break;
      }
      return col;
   }
}
