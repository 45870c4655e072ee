/*
 * Imitates a hand working the boost and slow buttons in a tutorial. Each public step swaps button
 * sprites or shows a hazard object, and ResetTutorial restores the starting look. Sprites are
 * loaded from the TutorialHazardButtons resources folder and picked by fixed index 0 to 6, so the
 * loaded array must hold at least seven sprites in the order these steps expect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialHand : MonoBehaviour
{
	private GameObject _boostButtonObject;
	private GameObject _slowButtonObject;
	public GameObject BoostHazardObject;
	public GameObject SlowHazardObject;
	private Sprite[] _hazardButtonSprites;

	// Use this for initialization
	void Start()
	{
		_boostButtonObject = GameObject.Find("Button_Boost");
		_slowButtonObject = GameObject.Find("Button_Slow");
		_hazardButtonSprites = Resources.LoadAll<Sprite>("TutorialHazardButtons");
	}

	public void BoostButtonTap()
	{
		_boostButtonObject.GetComponent<Image>().sprite = _hazardButtonSprites[1];
	}

	public void BoostPlacement()
	{
		_boostButtonObject.GetComponent<Image>().sprite = _hazardButtonSprites[2];
		BoostHazardObject.SetActive(true);
	}

	public void SlowButtonTap()
	{
		// The slow tap also changes the boost button, to index 3.
		_boostButtonObject.GetComponent<Image>().sprite = _hazardButtonSprites[3];
		_slowButtonObject.GetComponent<Image>().sprite = _hazardButtonSprites[5];
	}

	public void SlowPlacement()
	{
		_slowButtonObject.GetComponent<Image>().sprite = _hazardButtonSprites[6];
		SlowHazardObject.SetActive(true);
	}

	public void ResetTutorial()
	{
		_boostButtonObject.GetComponent<Image>().sprite = _hazardButtonSprites[0];
		_slowButtonObject.GetComponent<Image>().sprite = _hazardButtonSprites[4];
		BoostHazardObject.SetActive(false);
		SlowHazardObject.SetActive(false);
	}
}
