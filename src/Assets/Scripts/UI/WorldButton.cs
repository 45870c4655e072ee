/*
 * Shows one world's earned-over-possible star total on its button and, when an unlocked button is
 * tapped, reports the world to its parent. Start adds up the star ratings and potentials of every
 * GameData level whose world matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldButton : MonoBehaviour
{

	public WorldsEnum _WorldName;
	public bool _Locked = false;


	// Use this for initialization
	void Start ()
    {
        Level[] levels = GameObject.Find("GameData").GetComponent<GameData>().GameLevels;
        int totalStars = 0;
        int totalMaxStars = 0;

        for (int i = 0; i < levels.Length; i++)
        {
            if(levels[i].GetWorld() == _WorldName)
            {
                totalStars += levels[i].GetStarRating();
                totalMaxStars += levels[i].GetStarPotential();
            }
        }

        // Only direct children are searched; a child named StarCount gets text such as "12/24".
        foreach (Transform child in gameObject.transform)
        {
            if(child.name == "StarCount")
            {
                child.GetComponent<Text>().text = totalStars.ToString() + "/" + totalMaxStars.ToString();
            }
        }
    }

    public void OnTap()
    {
        if(_Locked == false)
        {
            // SendMessage calls an OnButtonTap method on the parent object with this world;
            // WorldSelector defines such a method.
            gameObject.transform.parent.gameObject.SendMessage("OnButtonTap", _WorldName);
        }
    }
}
