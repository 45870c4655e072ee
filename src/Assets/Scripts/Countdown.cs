/*
 * When Main.IsDeviceiPhoneX(false) is true, sets this canvas scaler's width-or-height match to
 * 0.36 at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Countdown : MonoBehaviour 
{
    void Start()
    {
        if (Main.IsDeviceiPhoneX(false))
            gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.36f;
    }
}
