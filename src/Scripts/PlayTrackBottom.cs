/*
 * Bottom-lane track. Its finish line comes from the "FinishLineBottom" resource with a dark or
 * normal sprite and is centered on the bottom road. It scrolls until it reaches the stop x, which
 * then freezes the whole lane. Light sources are built as bare sprite objects rather than from a
 * prefab.
 */
using UnityEngine;

public class PlayTrackBottom : PlayTrack
{
    public PlayTrackBottom()
    {
    }
    
    protected override void SetupFinishLine(float aX)
    {
        _FinishLine = (GameObject)Instantiate(Resources.Load("FinishLineBottom"));
		// In a dark bottom lane, the dark sprite is used when one is assigned; otherwise it falls
		// back to the normal sprite.
		if (_Level.IsBottomDark())
		{
			if (_DecorObject.GetComponent<Decor> ().Bottom.FinishLineSpriteDark != null)
			{
				_FinishLine.GetComponent<SpriteRenderer> ().sprite = _DecorObject.GetComponent<Decor> ().Bottom.FinishLineSpriteDark;
			}
			else
			{
				_FinishLine.GetComponent<SpriteRenderer> ().sprite = _DecorObject.GetComponent<Decor> ().Bottom.FinishLineSprite;
			}
		}
		else
		{
			_FinishLine.GetComponent<SpriteRenderer> ().sprite = _DecorObject.GetComponent<Decor> ().Bottom.FinishLineSprite;
		}
        
        _FinishLine.GetComponent<SpriteRenderer>().sortingLayerName = "layerDecorBottom";
        _FinishLine.GetComponent<SpriteRenderer>().sortingOrder = 2;
        _FinishLine.transform.parent = transform;         //set object parent
        // Local x places the line on the lane's node grid, and the next line then replaces its
        // world y with the bottom road center.
        _FinishLine.transform.localPosition = new Vector3(aX, 0f, 0f);
        //SHIFT FINISH LINE DEPENDING ON TRACK
        _FinishLine.transform.position = new Vector3(_FinishLine.transform.position.x, _DecorObject.GetComponent<Decor>().GetBottomRoadCenterY(), _FinishLine.transform.position.z);
    }

    protected override void UpdateFinishLine()
    {
        if (_FinishLine == null)
        {
            return;
        }
        
        _FinishLine.transform.Translate(-this._Speed * Time.deltaTime, 0f, 0f);

        // Setting NoScrolling makes Update return early, so the line and every other object stop
        // here.
        if (_FinishLine.transform.position.x <= K_FINISH_LINE_STOP_X)
        {
            NoScrolling = true;
        }
    }

    protected override void CreateLightSource(float aX)
    {

        // The light starts at the origin. Its world y is set before parenting so it survives the
        // parent change, and local x is set afterward.
        GameObject aLight = new GameObject();
        aLight.AddComponent<SpriteRenderer>();
		// This dark check asks the Decor, while SetupFinishLine asks the Level.
		if (_DecorObject.GetComponent<Decor> ().IsBottomDark ())
		{
			aLight.GetComponent<SpriteRenderer> ().sprite = _DecorObject.GetComponent<Decor> ().Bottom.LightingDeviceDarkSprite;
		}
		else
		{
			aLight.GetComponent<SpriteRenderer> ().sprite = _DecorObject.GetComponent<Decor> ().Bottom.LightingDeviceSprite;
		}
        
        aLight.transform.position = new Vector2(0f, _DecorObject.GetComponent<Decor>().Bottom.LightingDeviceY);
        aLight.transform.parent = transform;   
        aLight.transform.localPosition = new Vector2(aX, aLight.transform.localPosition.y);
        aLight.GetComponent<SpriteRenderer>().sortingLayerName = "layerDecorBottom";
        aLight.GetComponent<SpriteRenderer>().sortingOrder = 4;
        _LightObjects.Add(aLight);

    }
}
