/*
 * Sky-lane track: places its finish line at the Decor's sky height and freezes the lane when the
 * line reaches the stop x.
 */
using UnityEngine;

public class PlayTrackSky : PlayTrack
{
    public PlayTrackSky()
    {
    }

    protected override void SetupFinishLine(float aX)
    {
        _FinishLine = (GameObject)Instantiate(Resources.Load("FinishLineSky"));
        _FinishLine.GetComponent<SpriteRenderer>().sprite = _DecorObject.GetComponent<Decor>().Sky.FinishLineSprite;
        _FinishLine.transform.parent = transform;         //set object parent
        _FinishLine.transform.localPosition = new Vector3(aX, 0f, 0f);
        // No sorting layer is set here, so the values in the "FinishLineSky" resource apply.
        _FinishLine.transform.position = new Vector3(_FinishLine.transform.position.x, _DecorObject.GetComponent<Decor>().GetSkyY(), _FinishLine.transform.position.z);
    }

    protected override void UpdateFinishLine()
    {
        if (_FinishLine == null)
        {
            return;
        }
        
        _FinishLine.transform.Translate(-this._Speed * Time.deltaTime, 0f, 0f);

        if (_FinishLine.transform.position.x <= K_FINISH_LINE_STOP_X)
        {
            NoScrolling = true;
        }
    }

}
