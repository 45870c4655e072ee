/*
 * Forwards a tapped world to the Main component on the Scripts object as OnWorldButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldSelector : MonoBehaviour {

    public void OnButtonTap(WorldsEnum aWorldName)
    {
        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnWorldButton", aWorldName);
    }
}
