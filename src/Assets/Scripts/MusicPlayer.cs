/*
 * Marks its GameObject to survive scene loads once Start runs.
 */
using UnityEngine;

public class MusicPlayer:MonoBehaviour {

    void Start() {
        GameObject.DontDestroyOnLoad(this.transform.gameObject);
    }
}
