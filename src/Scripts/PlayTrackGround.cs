/*
 * Ground-lane track. The finish line is centered on the ground road, whose height depends on
 * whether bottom racers are present. When the line reaches the stop x, scrolling stops and the
 * "World" object gets OnFinalSprint. Light sources are prefab instances raised by the same
 * cruising-level gap as ground tunnels.
 */
using UnityEngine;

public class PlayTrackGround : PlayTrack
{
    //members
    private const float K_LIGHT_GROUND_VERTICAL_SHIFT = -20f;

    public PlayTrackGround()
    {
    }

    protected override void SetupFinishLine(float aX)
    {
        //set the finish line asset
        _FinishLine = (GameObject)Instantiate(Resources.Load("FinishLineGround"));
        _FinishLine.GetComponent<SpriteRenderer>().sprite = _DecorObject.GetComponent<Decor>().Ground.FinishLineSprite;
        _FinishLine.GetComponent<SpriteRenderer>().sortingLayerName = "layerDecorGround";
        _FinishLine.GetComponent<SpriteRenderer>().sortingOrder = 1;
        _FinishLine.transform.parent = transform;         //set object parent
        _FinishLine.transform.localPosition = new Vector3(aX, 0f, 0f);
        // GetGroundRoadCenterY takes HasBottomRacers, so the road center moves with the
        // bottom-racer layout.
        _FinishLine.transform.position = new Vector3(_FinishLine.transform.position.x, _DecorObject.GetComponent<Decor>().GetGroundRoadCenterY(_Level.HasBottomRacers()), _FinishLine.transform.position.z);
    }

    protected override void UpdateFinishLine()
    {
        if (_FinishLine == null)
        {
            return;
        }
        
        _FinishLine.transform.Translate(-this._Speed * Time.deltaTime, 0f, 0f);

        // Once NoScrolling is set, Update stops calling this method, so the message is sent once
        // for as long as the flag stays set.
        if (_FinishLine.transform.position.x <= K_FINISH_LINE_STOP_X)
        {
            NoScrolling = true;
            // GameObject.Find returns null when no object is named "World", and the SendMessage
            // call then throws.
            GameObject.Find("World").SendMessage("OnFinalSprint");
        }
    }

    protected override void CreateLightSource(float aX)
    {
        _LightObjects.Add((GameObject) Instantiate(Resources.Load("LightingDevice_Ground")));
        _LightObjects[_LightObjects.Count - 1].gameObject.GetComponent<SpriteRenderer>().sprite = _DecorObject.GetComponent<Decor>().Ground.LightingDeviceSprite;
        if (_Level.HasBottomRacers())
        {
            // Same raise as ground tunnels: LightingDeviceY plus high minus normal cruising level.
            _LightObjects[_LightObjects.Count - 1].transform.position = new Vector2(_LightObjects[_LightObjects.Count - 1].transform.position.x, _DecorObject.GetComponent<Decor>().Ground.LightingDeviceY + (_DecorObject.GetComponent<Decor>().Ground.HighCruisingLevel - _DecorObject.GetComponent<Decor>().Ground.NormalCruisingLevel));
        }
        else
        {
            _LightObjects[_LightObjects.Count - 1].transform.position = new Vector2(_LightObjects[_LightObjects.Count - 1].transform.position.x, _DecorObject.GetComponent<Decor>().Ground.LightingDeviceY);
        }
        
        // Parenting after the world y is set keeps that height; only the local x is set afterward.
        _LightObjects[_LightObjects.Count - 1].transform.parent = transform;
        _LightObjects[_LightObjects.Count - 1].transform.localPosition = new Vector2(aX, _LightObjects[_LightObjects.Count - 1].transform.localPosition.y);
    }
}
