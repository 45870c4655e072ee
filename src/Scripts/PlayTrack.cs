/*
 * Builds and scrolls one racing lane. Initialize sets the lane's height and walks the node array,
 * placing each hazard, finish line and light source K_NODE_SPACING apart in local x. It then makes
 * a second pass over the same array to place tunnels. Each frame, unless NoScrolling or _Paused is
 * set, Update moves hazards, tunnels and lights left at _Speed, then calls the finish-line hook.
 * The ground, sky and bottom subclasses fill in the finish-line and light hooks, which do nothing
 * here. AddHazard and the tunnel code read _Type, _DecorObject and _Level, so Initialize has to
 * run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayTrack : MonoBehaviour
{
    /// <summary>
    /// Distance in local units between consecutive node slots: node i sits at x = i * 240, so node
    /// 3 sits at 720.
    /// </summary>
    public const uint K_NODE_SPACING = 240;
    /// <summary>
    /// Subclasses freeze scrolling once the finish line's world x is at or left of this value.
    /// </summary>
    public const float K_FINISH_LINE_STOP_X = 790f;//defined by camera bounds

    public const float K_TUNNEL_GROUND_VERTICAL_SHIFT = 50f;   //allows tunnel asset to be drawn properly
    public const float K_TUNNEL_SKY_VERTICAL_SHIFT = 85f;   //allows tunnel asset to be drawn higher

    //members
    protected TrackTypesEnum _Type;                 //type of track
    protected GameObject _FinishLine;               //finish line game object
    /// <summary>
    /// Set by the subclasses when the finish line reaches K_FINISH_LINE_STOP_X; while it is true,
    /// Update moves nothing.
    /// </summary>
    public bool NoScrolling;
    /// <summary>
    /// Leftward scroll rate in units per second; at 300 and a 0.02 s frame, every object moves 6
    /// units.
    /// </summary>
    protected float _Speed;                         //set by the level
    /// <summary>
    /// GetHazards returns this list itself, so callers that change it change what Update moves.
    /// </summary>
    protected List<GameObject> _hazardObjects = new List<GameObject>();
    protected List<GameObject> _tunnelObjects = new List<GameObject>();
    /// <summary>
    /// Filled only by the subclasses' CreateLightSource overrides and moved by UpdateLightSources.
    /// </summary>
    protected List<GameObject> _LightObjects = new List<GameObject>();
    protected GameObject _DecorObject;
    protected Level _Level;
    protected bool _Paused;
    
    /// <summary>
    /// Hooks that the lane subclasses override; _FinishLine stays null unless SetupFinishLine
    /// assigns it.
    /// </summary>
    protected virtual void SetupFinishLine(float aX) { }
    protected virtual void UpdateFinishLine() { }
    
    // Use this for initialization
    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // Returning here also skips UpdateFinishLine, so once the finish line sets NoScrolling,
        // the finish line stops moving as well.
        if (NoScrolling || _Paused)
        {
            return;
        }

        // Only the listed children are moved; the track's own transform stays where it is.
        for (int i = 0; i < _hazardObjects.Count; i++)
        {
            // Multiplying by Time.deltaTime keeps the speed the same at any frame rate.
            _hazardObjects[i].transform.Translate(-_Speed * Time.deltaTime, 0f, 0f);
        }

        for (int i = 0; i < _tunnelObjects.Count; i++)
        {
            _tunnelObjects[i].gameObject.transform.Translate(-_Speed * Time.deltaTime, 0f, 0f);
        }

        UpdateLightSources();

        UpdateFinishLine();
    }

    //called by the LevelManager - this tells the Decor type and speed and also sets up the level appropriately
    public void Initialize(TrackTypesEnum aType, TrackNodesEnum[] aNodes, float aSpeed, float aHeight, Sprite[] aHazardSprites, GameObject aDecor, Level aLevel)
    {
        // Must be set before the node loop, because AddHazard and the hooks read these fields.
        _Type = aType;
        _Speed = aSpeed;
        _DecorObject = aDecor;
        _Level = aLevel;

        _Paused = false;

        //set height of track;
        transform.position = new Vector2(transform.position.x, aHeight);

        //create names list from Sprite array
        string[] names = new string[aHazardSprites.Length];
        // The names are copied into their own array so Array.IndexOf can find a sprite by its
        // name.
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = aHazardSprites[i].name;
        }

        //cycle through to set up different objects
        for (int i = 0; i < aNodes.Length; i++)
        {
            // Tunnel nodes and any other values add nothing here, but they still use up an index,
            // so they take a slot in the spacing.
            switch (aNodes[i])
            {
                case TrackNodesEnum.boost:
                case TrackNodesEnum.slow:
                case TrackNodesEnum.knockout:
                case TrackNodesEnum.swap:
                case TrackNodesEnum.ghost:
                    // A boost node looks for the sprite named "hazards_boost". If no sprite has
                    // that name, IndexOf returns -1 and the index throws IndexOutOfRangeException.
                    AddHazard(aNodes[i], aHazardSprites[System.Array.IndexOf(names, "hazards_" + aNodes[i].ToString())], i * K_NODE_SPACING, true);       //sprites have the hazard name in the texture
                    break;
                case TrackNodesEnum.finish:
                    // A finish node at index 10 gives a local x of 2400.
                    SetupFinishLine(i * K_NODE_SPACING);
                    break;
                case TrackNodesEnum.light:
                    CreateLightSource(i * K_NODE_SPACING);
                    break;
            }
        } //for nodes
        //parse array to add tunnels
        CreateTunnels(aNodes);
        
    }

    private void Destroy()
    {
    }

    public void Pause(bool aPause)
    {
        _Paused = aPause;
    }

    public TrackTypesEnum GetTrackType()
    {
        return _Type;
    }

    //called by LevelManager 
    public List<GameObject> GetHazards()
    {
        return _hazardObjects;
    }

    public void AddHazard(TrackNodesEnum aType, Sprite aSprite, float aPositionX, bool aIsLocalPos)
    {
        // The new hazard is added to the list first, so the lines below reach it as the last
        // element.
        _hazardObjects.Add((GameObject)Instantiate(Resources.Load("Hazard")));
        
        _hazardObjects[_hazardObjects.Count - 1].transform.parent = transform;         //set object parent
        // A local position is relative to the track. The global branch uses the world x with the
        // track's world y.
        if (aIsLocalPos)
        {
            _hazardObjects[_hazardObjects.Count - 1].transform.localPosition = new Vector3(aPositionX, 0f, 0f);
        }
        else
        {   //global position
            _hazardObjects[_hazardObjects.Count - 1].transform.position = new Vector3(aPositionX, transform.position.y, 0f);
        }
        
        // Sky lanes, and any type other than ground or bottom, keep a cruising level of 0.
        float aHazardCruisingLevel = 0f;
        if (_Type == TrackTypesEnum.ground)                 //ground
        {
            aHazardCruisingLevel = (_DecorObject.GetComponent<Decor>().GetGroundCruisingLevel());
        }
        else if (_Type == TrackTypesEnum.bottom)            //bottom
        {
            aHazardCruisingLevel = (_DecorObject.GetComponent<Decor>().GetBottomCruisingLevel());
        }

        _hazardObjects[_hazardObjects.Count - 1].GetComponent<Hazard>().Initialize(aType, aSprite, _Type, aHazardCruisingLevel);
    }

    /// <summary>
    /// List.Remove does nothing if the object isn't in the list.
    /// </summary>
    private void OnRemoveHazard(GameObject aHazard)
    {
        _hazardObjects.Remove(aHazard);
    }

    //called by LevelManager 
    public List<GameObject> GetTunnels()
    {
        return _tunnelObjects;
    }

    private void CreateTunnels(TrackNodesEnum[] aNodes)
    {
        // Uses the same indices as Initialize, so a tunnel at node i lands at i * K_NODE_SPACING,
        // just like hazards.
        for (uint i = 0; i < aNodes.Length; i++)
        {
            if (aNodes[i] == TrackNodesEnum.tunnel_1 || aNodes[i] == TrackNodesEnum.tunnel_3 || aNodes[i] == TrackNodesEnum.tunnel_3L || aNodes[i] == TrackNodesEnum.tunnel_5)
            {
                InstantiateTunnel(aNodes[i]);

                switch (_Type)
                {
                    case TrackTypesEnum.ground:
                        // With bottom racers present, ground tunnels rise by the gap between the
                        // high and normal cruising levels. For example, TunnelsY 100, high 60 and
                        // normal 20 give a y of 140.
                        if (_Level.HasBottomRacers())
                        {
                            _tunnelObjects[_tunnelObjects.Count - 1].transform.position = new Vector2(_tunnelObjects[_tunnelObjects.Count - 1].transform.position.x, _DecorObject.GetComponent<Decor>().Ground.TunnelsY + (_DecorObject.GetComponent<Decor>().Ground.HighCruisingLevel - _DecorObject.GetComponent<Decor>().Ground.NormalCruisingLevel));
                        }
                        else
                        {
                            _tunnelObjects[_tunnelObjects.Count - 1].transform.position = new Vector2(_tunnelObjects[_tunnelObjects.Count - 1].transform.position.x, _DecorObject.GetComponent<Decor>().Ground.TunnelsY);
                        }
                        // World y is set before parenting. Assigning the parent keeps the world
                        // position, so the local y carries that height, and the next line
                        // overwrites only the local x.
                        _tunnelObjects[_tunnelObjects.Count - 1].transform.parent = transform;
                        _tunnelObjects[_tunnelObjects.Count - 1].transform.localPosition = new Vector2(i * K_NODE_SPACING, _tunnelObjects[_tunnelObjects.Count - 1].transform.localPosition.y);
                        // Each lane draws its tunnels on its own sorting layer at order 15.
                        _tunnelObjects[_tunnelObjects.Count - 1].GetComponent<SpriteRenderer>().sortingLayerName = "layerRunners";
                        _tunnelObjects[_tunnelObjects.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = 15; 
                        break;
                    case TrackTypesEnum.sky:
                        if (_Level.HasBottomRacers())
                        {
                            _tunnelObjects[_tunnelObjects.Count - 1].transform.position = new Vector2(_tunnelObjects[_tunnelObjects.Count - 1].transform.position.x, _DecorObject.GetComponent<Decor>().Sky.TunnelsY + (_DecorObject.GetComponent<Decor>().Sky.HighCruisingLevel - _DecorObject.GetComponent<Decor>().Sky.NormalCruisingLevel));
                        }
                        else
                        {
                            _tunnelObjects[_tunnelObjects.Count - 1].transform.position = new Vector2(_tunnelObjects[_tunnelObjects.Count - 1].transform.position.x, _DecorObject.GetComponent<Decor>().Sky.TunnelsY);
                        }
                        _tunnelObjects[_tunnelObjects.Count - 1].transform.parent = transform;         //set object parent
                        _tunnelObjects[_tunnelObjects.Count - 1].transform.localPosition = new Vector2(i * K_NODE_SPACING, _tunnelObjects[_tunnelObjects.Count - 1].transform.localPosition.y);
                        _tunnelObjects[_tunnelObjects.Count - 1].GetComponent<SpriteRenderer>().sortingLayerName = "layerFlyers";
                        _tunnelObjects[_tunnelObjects.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = 15; 
                        break;
                    // Bottom tunnels use TunnelsY with no cruising-level offset.
                    case TrackTypesEnum.bottom:
                        _tunnelObjects[_tunnelObjects.Count - 1].transform.position = new Vector2(_tunnelObjects[_tunnelObjects.Count - 1].transform.position.x, _DecorObject.GetComponent<Decor>().Bottom.TunnelsY);
                        _tunnelObjects[_tunnelObjects.Count - 1].transform.parent = transform;
                        _tunnelObjects[_tunnelObjects.Count - 1].transform.localPosition = new Vector2(i * K_NODE_SPACING, _tunnelObjects[_tunnelObjects.Count - 1].transform.localPosition.y);
                        _tunnelObjects[_tunnelObjects.Count - 1].GetComponent<SpriteRenderer>().sortingLayerName = "layerBottomRacers";
                        _tunnelObjects[_tunnelObjects.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = 15; 
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Picks a tunnel prefab by node length and lane type: tunnel_1 is short, tunnel_3 medium,
    /// tunnel_3L long and tunnel_5 extra long. CreateTunnels relies on the new object being last in
    /// _tunnelObjects.
    /// </summary>
    private void InstantiateTunnel(TrackNodesEnum aNodeValue)
    {
        if( aNodeValue == TrackNodesEnum.tunnel_1)
        {
			switch (_Type)
			{
				case TrackTypesEnum.sky:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Sky.ShortTunnel));
					break;
				case TrackTypesEnum.ground:
		            _tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Ground.ShortTunnel));
                    break;
            	case TrackTypesEnum.bottom:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Bottom.ShortTunnel));
					break;
            }
        }
        else if (aNodeValue == TrackNodesEnum.tunnel_3)
        {
			switch (_Type)
			{
				case TrackTypesEnum.sky:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Sky.MediumTunnel));
					break;
				case TrackTypesEnum.ground:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Ground.MediumTunnel));
					break;
            	case TrackTypesEnum.bottom:
                	_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Bottom.MediumTunnel));
                	break;
            }
        }
        else if (aNodeValue == TrackNodesEnum.tunnel_3L)
        {
			switch (_Type)
			{
				case TrackTypesEnum.sky:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Sky.LongTunnel));
					break;
				case TrackTypesEnum.ground:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Ground.LongTunnel));
					break;
            	case TrackTypesEnum.bottom:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Bottom.LongTunnel));
					break;
            }
        }
        else if (aNodeValue == TrackNodesEnum.tunnel_5)
        {           
			switch (_Type)
			{
				case TrackTypesEnum.sky:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Sky.ExtraLongTunnel));
					break;
				case TrackTypesEnum.ground:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Ground.ExtraLongTunnel));
					break;
            	case TrackTypesEnum.bottom:
					_tunnelObjects.Add(Instantiate(_DecorObject.GetComponent<Decor>().Bottom.ExtraLongTunnel));
					break;
            }
        }
      
    }
    
    //Overridden by ground and bottom, no sky for now
    protected virtual void CreateLightSource(float aPositionX)
    {
    }

    /// <summary>
    /// Moves lights the same way Update moves hazards and tunnels; it is reached only while
    /// scrolling is active.
    /// </summary>
    protected void UpdateLightSources()
    {
        for (int i = 0; i < _LightObjects.Count; i++)
        {
            _LightObjects[i].transform.Translate(-_Speed * Time.deltaTime, 0f, 0f);
        }
    }

    public List<GameObject> GetLightSources()
    {
        return _LightObjects;
    }

    /// <summary>
    /// World x of the finish line; needs a finish node to have been placed, otherwise _FinishLine
    /// is null.
    /// </summary>
    public float GetFinishLineX()
    {
        return _FinishLine.transform.position.x;
    }

    /// <summary>
    /// Linear scan over every hazard, comparing the type reported by its Hazard component.
    /// </summary>
    public int GetNumberOfHazards(TrackNodesEnum aHazardType)
    {
        int aNumberOfHazards = 0;
        for (int i = 0; i < _hazardObjects.Count; i++)
        {
            if (_hazardObjects[i].GetComponent<Hazard>().GetHazardType() == aHazardType)
            {
                aNumberOfHazards++;
            }
        }
        return aNumberOfHazards;
    }

}
