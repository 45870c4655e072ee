using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the pre-placed level buttons for the selected world and routes level taps upward.
/// </summary>
public class LevelSelector : MonoBehaviour
{
   private Level[]      _levels;
   
   private Sprite[]     _buttonSprites;
   private string[]     _buttonSpriteNames;

   private GameObject   gameDataGO; 
   private GameData     gameDataReference;

   public Sprite[] LevelButtonSprites;

   // INIT
   private void Awake()
   {
      // This is cached in Awake so Start and CreateButtons can use it.
      gameDataGO = GameObject.Find("GameData");
      gameDataReference = gameDataGO.GetComponent<GameData>();
   }

   private void Start() 
   {
      Initialize(gameDataReference.GameLevels, Main.GetSelectedWorldName());
   }

   public void Initialize(Level[] aLevels, WorldsEnum aWorldName)
   {
      _levels = aLevels;

      // Find how many levels for the current world to avoid overlap with the back button
      int levelCount = 0;
      for(int i = 0; i < _levels.Length; i++)
      {
         if(_levels[i].GetWorld() == aWorldName)
         {
            levelCount++;
         }
      }

      // Only grids for worlds with more than 24 levels are checked for overlap with the back
      // button.
      if(levelCount > 24) // X levels per episode, play buttons start at the rightmost of the screen
      {
         // Find back button space to move (if the grid is too high, might overlap with back button and stop listening inputs events for this button, eg. world 1 first tutorial)
         Canvas canvas = FindObjectOfType<Canvas>();
         GameObject backButtonGO = GameObject.Find("BackButton");
         // The grid's left edge is its center minus half its width times scaleFactor. Example:
         // width 800 at scale 1.5 is 600 left of center.
         float play1LeftPos = gameObject.transform.position.x - GetComponent<RectTransform>().rect.width/2.0f * canvas.scaleFactor;
         float backRightPos = backButtonGO.transform.position.x + backButtonGO.GetComponent<RectTransform>().rect.width/2.0f * canvas.scaleFactor; // assuming this is a rectangle   

         if(play1LeftPos < backRightPos)
         {
            // The world Y 604 becomes a viewport fraction, is halved, and is offset from the
            // canvas center. Example: 0.9 gives 0.45, and with height 1000 that is -500 + 450 =
            // -50.
            float pixelY = 604.0f;
            pixelY = Camera.main.WorldToViewportPoint(new Vector3(0.0f, pixelY, 0.0f)).y;
            float middlePixelY = pixelY / 2.0f;
            float positionY = - canvas.GetComponent<RectTransform>().rect.height/2 + middlePixelY * canvas.GetComponent<RectTransform>().rect.height;

            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, positionY);
         }
      }
      
      CreateButtons(aWorldName);
      
      if(Main.IsDeviceiPhoneX(false))
      {
         // Slight reduce size for iPhone X canvas (to fit between the notches)
         GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight = 0.58f;
         // Move back button slightly to the right to fit iPhone X notches:
         GameObject backButtonGO = GameObject.Find("BackButton");
         backButtonGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(backButtonGO.GetComponent<RectTransform>().anchoredPosition.x + MainMenuManager.K_IPHONEX_NAVBUTTON_SHIFT_X, backButtonGO.GetComponent<RectTransform>().anchoredPosition.y);
      }
   }

   // CALLBACKS
   public void OnButtonTap(Level aLevel)
   {
      GameObject.Find("Scripts").SendMessage("OnLevelSelected", aLevel); // Send message to parent object
   }

   private void CreateButtons(WorldsEnum aWorldName)
   {
      bool cheatActive   = gameDataReference.IsGameCheatActive();
      bool nextIsLocked = false;
      int  levelCount = 1;

      for(int i = 0; i < _levels.Length; i++)
      {
         if(_levels[i].GetWorld() == aWorldName)
         {
            // The world's n-th level uses child n-1, so the grid needs at least as many children
            // as the world has levels.
            LevelButton lb = gameObject.transform.GetChild(levelCount-1).GetComponent<LevelButton>();
         
            // Index 0 is the locked sprite, 1 is locked turbo, 2 is turbo, and 3 onwards is per
            // world. Example: world value 2 gives 5.
            int seekSpriteIndex = (int)aWorldName + 3; // +3: first 3 indexes are for won, black and turbo backgrounds
            int seekSpriteLockIndex = 0;

            // If turbo race:
            if(_levels[i].GetStyle() == LevelStylesEnum.turbo)
            {
               seekSpriteIndex = 2;
               seekSpriteLockIndex = 1;
            }

            lb.Initialize(levelCount.ToString(), nextIsLocked, _levels[i], LevelButtonSprites[seekSpriteIndex], LevelButtonSprites[seekSpriteLockIndex]);

            levelCount++;

            // The first zero-star level stays open, but every later level of this world is locked.
            // The cheat skips the chain.
            if (!cheatActive && lb.GetLevel().GetStarRating() == 0)
            {
               nextIsLocked = true;
            }
         }
      }
   }
}
