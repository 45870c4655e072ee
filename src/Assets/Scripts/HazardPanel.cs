/*
 * Owns the row of hazard buttons, builds them from level data and keeps at most one of them
 * selected. Initialize places the panel vertically from a world-space Y, loads the button_hazard
 * sprites and their names, then calls AddButton for each entry with non-zero usage. AddButton
 * depends on those sprite arrays, so it must run after them. Buttons report taps through
 * OnButtonTap, which records the tapped button and lets Refresh select only it. OnSpendHazard
 * spends one use of the selected button and drops the selection when it runs out, and the getters
 * expose the selected type and the remaining counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class HazardPanel : MonoBehaviour
{
   private List<GameObject>      _buttons = new List<GameObject>();  // all hazard buttons inside this panel
   private GameObject            _selectedButton;                    // the currently selected button
   /// <summary>
   /// Cached HazardButton of _selectedButton. Both fields are null together when nothing is
   /// selected.
   /// </summary>
   private HazardButton          _selectedButtonScript;              
   private Sprite[]              _buttonSprites;                     // each button type has different sprites
   /// <summary>
   /// Parallel to _buttonSprites: the same index refers to the same sprite, so IndexOf on a name
   /// gives the sprite's index.
   /// </summary>
   private string[]              _buttonSpriteNames;                 // more convenient if you have the sprite names in the scene view

   public const string           K_LABEL_TEXT_BOOST = "BOOST";
   public const string           K_LABEL_TEXT_SLOW = "SLOW";
   public const string           K_LABEL_TEXT_KNOCKOUT = "KNOCKOUT";
   public const string           K_LABEL_TEXT_GHOST = "GHOST";
   public const string           K_LABEL_TEXT_SWAP = "SWAP";


   // INIT
   public void Initialize(HazardButtonData[] aButtonsData, float aTopY)
   {
      _selectedButton = null;                         // no button is selected at game start
      _selectedButtonScript = null;

      float pixelY = aTopY;
      // Converts the world Y to a viewport Y between 0 and 1, then to canvas pixels, then halves
      // it. For example, a viewport Y of 0.8 on a 1000-pixel canvas gives 800 pixels and a panel Y
      // of 400.
      pixelY = Camera.main.WorldToViewportPoint(new Vector3(0.0f, pixelY, 0.0f)).y;
      pixelY *= GameObject.Find("Canvas").GetComponent<RectTransform>().rect.height; // PARAM VALUE
      float positionY = pixelY / 2.0f;

      // Only Y changes. The anchored X set in the scene is kept.
      GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, positionY);
      
      // The button_hazard sprites are loaded once here and shared by every button that AddButton
      // creates.
      _buttonSprites = Resources.LoadAll<Sprite>("button_hazard");

      // Get sprite names to easily find and get references later
      _buttonSpriteNames = new string[_buttonSprites.Length];
      for(int i = 0; i < _buttonSpriteNames.Length; i++)
      {
         _buttonSpriteNames[i] = _buttonSprites[i].name;
      }
      
      for(uint i = 0; i < (uint)(aButtonsData.Length); i++)
      {
         // Entries with zero usage get no button, so that hazard type does not appear in the
         // panel.
         if(aButtonsData[i].Usage != 0)
         {
            AddButton(aButtonsData[i].Type, aButtonsData[i].Usage);  // Create the gameobject in the scene
         }
      }
   }

   // CALLBACKS
   public void OnButtonTap(GameObject aTappedButton) // called by HazardButton
   {
      // There is no check here, because HazardButton only sends this while its count is positive
      // and it is not disabled.
      _selectedButton = aTappedButton;
      _selectedButtonScript = _selectedButton.GetComponent<HazardButton>();
      Refresh();
   }

   // METHODS
   private void Refresh()
   {
      // Compares GameObjects. When _selectedButton is null, every button is unselected.
      for(int i = 0; i < _buttons.Count; i++)
      {
         if(_buttons[i] == _selectedButton)
         {
            _selectedButtonScript.Select(true);
         }
         else
         {
            _buttons[i].GetComponent<HazardButton>().Select(false);
         }
      }
   }

   // CALLBACKS
   private void OnSpendHazard()
   {
      // Needs a selected button, since the cached script is used directly. When Spend returns 0,
      // the selection is cleared, so GetSelectedHazardType then returns none.
      if(_selectedButtonScript.Spend() == 0)
      {
         _selectedButton = null;
         _selectedButtonScript = null;
      }
      // The panel's own sound plays on every spend.
      gameObject.GetComponent<AudioSource>().Play();
      Refresh();
   }

   // GETTERS
   public TrackNodesEnum GetSelectedHazardType() // FP tracker called this to place a node
   {
      if(_selectedButton == null)
      {
         // none stands for no current selection.
         return TrackNodesEnum.none;
      }
      return _selectedButtonScript.GetHazardType();
   }
   
   public int GetRemainingNumberOfHazards()
   {
      int count = 0;
      for(int i = 0; i < _buttons.Count; i++)
      {
         // Sums the counts of all buttons. Disabled buttons add zero.
         count += _buttons[i].GetComponent<HazardButton>().GetCount();
      }
      return count;
   }

   public int GetRemainingNumberOfHazardsByType(TrackNodesEnum aNodeType)
   {
      int count = 0;
      for(int i = 0; i < _buttons.Count; i++)
      {
         // When several buttons share a type, their counts are added together.
         if(_buttons[i].GetComponent<HazardButton>().GetHazardType() == aNodeType)
         {
            count += _buttons[i].GetComponent<HazardButton>().GetCount();
         }
      }
      return count;
   }

   // GAME OBJECT GENERATION
   public void AddButton(TrackNodesEnum aHazardType, int aUsage)
   {
      // Each button is a new instance of the HazardButton prefab. It is parented with
      // worldPositionStays false, so its layout follows the panel.
      _buttons.Add((GameObject)Instantiate(Resources.Load("HazardButton")));
      _buttons[_buttons.Count-1].transform.SetParent(gameObject.transform, false);

      List<Sprite> sprites = new List<Sprite>();
      // Names are built from the enum name, so boost gives button_hazard_center_boost_selected. A
      // name that is not in the sheet makes IndexOf return -1, which is not a valid index. The add
      // order must match the indices that RefreshVisual uses.
      sprites.Add(_buttonSprites[System.Array.IndexOf(_buttonSpriteNames, "button_hazard_frame_selected")]);
      sprites.Add(_buttonSprites[System.Array.IndexOf(_buttonSpriteNames, "button_hazard_frame_" + aHazardType.ToString())]);
      sprites.Add(_buttonSprites[System.Array.IndexOf(_buttonSpriteNames, "button_hazard_frame_disabled")]);
      sprites.Add(_buttonSprites[System.Array.IndexOf(_buttonSpriteNames, "button_hazard_center_" + aHazardType.ToString() + "_selected")]);
      sprites.Add(_buttonSprites[System.Array.IndexOf(_buttonSpriteNames, "button_hazard_center_" + aHazardType.ToString())]);
      sprites.Add(_buttonSprites[System.Array.IndexOf(_buttonSpriteNames, "button_hazard_center_" + aHazardType.ToString() + "_disabled")]);
      _buttons[_buttons.Count-1].GetComponent<HazardButton>().Initialize(aHazardType, aUsage, sprites);
   }
}
