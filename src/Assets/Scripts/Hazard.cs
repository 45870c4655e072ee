/*
 * Drives one track hazard: Initialize sets its type and sprite and, except on sky tracks, a
 * shadow. ConsumeCollision acts only once: it disables the collider, plays the Consume animation,
 * hides the shadow and sends OnRemoveHazard to the owning track; the animation then calls
 * OnConsumptionDone to destroy it. Remove notifies the track and destroys the hazard at once, with
 * no animation.
 */
using UnityEngine;

public class Hazard : MonoBehaviour
{
    private TrackNodesEnum _type;
    private TrackTypesEnum _trackType;
    
    private bool _consumed;
    private GameObject _shadow;
    
    public void Initialize(TrackNodesEnum aType, Sprite aSprite, TrackTypesEnum aTrackType, float aShadowHeight)
    {
        _type = aType;
        _trackType = aTrackType;

        GetComponent<SpriteRenderer>().sprite = aSprite;
        InitShadow(aShadowHeight);
        _consumed  = false;
    }

    // Returns true if it consumed a new collision.
    public bool ConsumeCollision()
    {
        // Hits after the first return false, so a caller counts each hazard only once.
        if(_consumed)
        {
            return false;
        }
        
        // Start the consumption animation
        
        // Disable collider 
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        _consumed = true;
        GetComponent<Animator>().SetTrigger("Consume");
        // Disable shadow
        if(_shadow != null)
        {
            _shadow.GetComponent<SpriteRenderer>().enabled = false;
        }
        
        // Notify parent track object
        GetTrackObject().SendMessage("OnRemoveHazard", gameObject);
        return true;
    }
    
    private GameObject GetTrackObject()
    {
        GameObject trackObject;
        
        // The track object is looked up by name on each call; any track type not listed falls back
        // to GroundTrack.
        switch(_trackType)
        {
            case(TrackTypesEnum.ground): trackObject = GameObject.Find("GroundTrack");
                                 break;
            case(TrackTypesEnum.sky)   : trackObject = GameObject.Find("SkyTrack");
                                 break;
            case(TrackTypesEnum.bottom): trackObject = GameObject.Find("BottomTrack");
                                 break;
            default : trackObject = GameObject.Find("GroundTrack");
                      break;                       
        }
        
        return trackObject;
    }
    
    /// <summary>
    /// Called by the animation system.
    /// </summary>
    public void OnConsumptionDone()
    {
        // Runs from an animation event after Consume finishes, removing the object that
        // ConsumeCollision left in place.
        Destroy(gameObject);
    }

    public void Remove()
    {
        GetTrackObject().SendMessage("OnRemoveHazard", gameObject);
        Destroy(gameObject);
    }

    private void InitShadow(float aHeight)
    {
        if(_trackType == TrackTypesEnum.sky)
        {
            _shadow = null;
            return;
        }
        
        _shadow = new GameObject("shadow", typeof(SpriteRenderer));
        // Parented without keeping its world position, then placed in world space at the hazard's
        // x and the given height, so aHeight is an absolute y rather than an offset.
        _shadow.transform.SetParent(gameObject.transform, false);
        _shadow.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shadow_hazard_gamescene");
        _shadow.transform.position = new Vector3(gameObject.transform.position.x, aHeight, 0.0f);
        
        // Only ground and bottom tracks reach this point; each gets its own shadow sorting layer.
        if(_trackType == TrackTypesEnum.ground)
        {
            _shadow.GetComponent<SpriteRenderer>().sortingLayerName = "layerGroundShadows";
        }
        else
        {
            _shadow.GetComponent<SpriteRenderer>().sortingLayerName = "layerBottomShadows";  
        }
    }

    public TrackNodesEnum GetHazardType()
    {
        return _type;
    }
}
