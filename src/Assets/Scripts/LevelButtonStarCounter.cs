/*
 * Fills a level button's star row. It activates the child named Potential followed by the star
 * potential and takes that child's children as star slots. Locked buttons show plain stars.
 * Unlocked buttons show gold stars in the first aStarRating slots and black stars in the rest,
 * chosen by turbo style or by world. Each used star is moved under this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonStarCounter : MonoBehaviour
{
   public void SetStars(int aStarPotential, int aStarRating, WorldsEnum aWorld, bool aButtonLocked, LevelStylesEnum aLevelStyle)
   {
      // The indices used below depend on the sprite order in the buttonstars resource.
      Sprite[] spritesArray = Resources.LoadAll<Sprite>("buttonstars");
      
      GameObject starsContainer = null;
      // For example, a potential of 3 looks for a child named Potential3, and that child needs at
      // least 3 star children.
      string starPotentialName = "Potential" + aStarPotential.ToString();

      foreach(Transform child in gameObject.transform)
      {
         if(child.name == starPotentialName)
         {
            starsContainer = child.gameObject;
            break;
         }
      }
      starsContainer.SetActive(true);

      List<GameObject> stars = new List<GameObject>();
      foreach(Transform child in starsContainer.gameObject.transform)
      {
         stars.Add(child.gameObject);
      }
      
      if(aButtonLocked)
      {
         for(int i = 0; i < aStarPotential; i++)
         {
            int seekSpriteIndex = 0;
            if(aLevelStyle == LevelStylesEnum.turbo)
            {
               seekSpriteIndex = 1;
            }
            stars[i].GetComponent<Image>().sprite = spritesArray[seekSpriteIndex];
            stars[i].transform.SetParent(gameObject.transform, false);
         }
      }
      else
      {
         for(int i = 0; i < aStarPotential; i++)
         {
            int seekSpriteIndex = 0;
            if(i < aStarRating)
            {
               seekSpriteIndex = 3; // earned gold star 
            }
            else if(aLevelStyle == LevelStylesEnum.turbo)
            {
               seekSpriteIndex = 2; // Set black star for turbo background
            }
            else
            {
               seekSpriteIndex = (int)aWorld + 4; // Set black star for world background: +4 to take the index after the 4 first sprites (won, black on turbo, black on fp, black on toys)
            }
            stars[i].GetComponent<Image>().sprite = spritesArray[seekSpriteIndex];
            stars[i].transform.SetParent(gameObject.transform, false);
         }
      }
   }
}
