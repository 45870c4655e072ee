/*
 * Runs the tutorials menu. It sets the localized title and shifts the layout on iPhone X-type
 * devices. When asked, it pauses the music and loads the chosen tutorial scene additively over the
 * menu, with the scene name built as "scene" plus the enum name. Update polls until that scene
 * reports loaded, then makes it the active scene and clears the pending name. When the loaded
 * scene is the second How To Play page, it also unloads the first page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialsMenuManager : MonoBehaviour
{
	public Text MenuTitle;
	private string _tutorialSceneToLoad;

	// Use this for initialization
	void Start()
	{
		_tutorialSceneToLoad = string.Empty;
		MenuTitle.text = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization.TutorialsMenuTitle;
		if (Main.IsDeviceiPhoneX(false))
		{
			GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight = 0.36f;
			GameObject backButton = GameObject.Find("BackButton");
			// The back button is moved sideways by MainMenuManager's shared iPhone X offset.
			backButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(backButton.GetComponent<RectTransform>().anchoredPosition.x + MainMenuManager.K_IPHONEX_NAVBUTTON_SHIFT_X, backButton.GetComponent<RectTransform>().anchoredPosition.y);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (SceneManager.GetSceneByName(_tutorialSceneToLoad).isLoaded)
		{
			// Activating first makes GetActiveScene return the new page; clearing the name stops
			// this block from running again on later frames.
			SceneManager.SetActiveScene(SceneManager.GetSceneByName(_tutorialSceneToLoad));
			_tutorialSceneToLoad = string.Empty;
			if (SceneManager.GetActiveScene().name == "sceneTutorial_HowToPlay2") //if this is the second page of the tutorial
			{
				SceneManager.UnloadSceneAsync("scene" + TutorialsEnum.Tutorial_HowToPlay.ToString());
			}
		}
	}

	public void OnTutorialButton(TutorialsEnum aTutorialEnum)
	{
		GameObject.Find("MusicPlayer").GetComponent<AudioSource>().Pause();
		_tutorialSceneToLoad = "scene" + aTutorialEnum.ToString();
		SceneManager.LoadScene(_tutorialSceneToLoad, LoadSceneMode.Additive);
	}

	public void OnLoadHowToPlay2()
	{
		// The caller is expected to be the first How To Play page; Update unloads that page once
		// this one is active.
		_tutorialSceneToLoad = "sceneTutorial_HowToPlay2";
		SceneManager.LoadScene(_tutorialSceneToLoad, LoadSceneMode.Additive);
	}
}
