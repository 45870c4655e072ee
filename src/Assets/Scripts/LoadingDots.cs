using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingDots : MonoBehaviour
{
   [SerializeField]
   private float minTimeBeforeSceneActivation = 1.0f;
	
	// Use this for initialization
	void Start ()
   {
      StartCoroutine(LoadAsyncWithMinimumTime());
	}

   private IEnumerator LoadAsyncWithMinimumTime()
   {
      AsyncOperation async = SceneManager.LoadSceneAsync("sceneGame");
      // Unity holds progress at 0.9 until activation is allowed. The loop waits for that and for
      // the minimum time together.
      async.allowSceneActivation = false;

      float timeSpent = 0.0f;

      while(async.progress < 0.9f || timeSpent < minTimeBeforeSceneActivation)
      {
         timeSpent += Time.unscaledDeltaTime; // unscaled use to work in real time even while time is stopped during game's loadings
         yield return null;
      }

      async.allowSceneActivation = true;
   }
}
