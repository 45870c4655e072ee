/*
 * Shows a world's earned stars over its possible stars, such as "12/30", in the CountText child.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpisodeStarCount : MonoBehaviour {
	public WorldsEnum World;
	
	GameObject _countText;

	void Start ()
	{
		foreach(RectTransform child in this.gameObject.transform) {
			if(child.name == "CountText") {
				_countText = child.gameObject;
			}
		}
		
		// Requires an object named GameData carrying a GameData component in the scene.
		GameData GameDataScript = GameObject.Find("GameData").GetComponent<GameData>();
		
		_countText.GetComponent<Text>().text = GameDataScript.ComputeWorldStarRating(this.World).ToString() + "/" + GameDataScript.ComputeWorldStarPotential(this.World).ToString();
	}
}
