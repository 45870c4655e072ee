/*
 * On tap, plays this object's sound and, only after it stops, sends OnBackButton to Main on the
 * Scripts object.
 */
using UnityEngine;
using System.Collections;

public class BackButton : MonoBehaviour 
{
    public void OnTap()
    {
        GetComponent<AudioSource>().Play();
        StartCoroutine("WaitForEndOfSoundAndSendTapMessage");
    }

    IEnumerator WaitForEndOfSoundAndSendTapMessage()
    {
        while (gameObject.GetComponent<AudioSource>().isPlaying) yield return false;
        GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnBackButton");
    }
}
