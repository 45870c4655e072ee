/*
 * Lays out a level's backdrop and drives how it scrolls. Initialize must run first: it finds child
 * layers by name, chooses the dark or normal bottom layer, and places the ground and sky layers.
 * Everything is raised by LayerVerticalShiftWithBottomRacers when the level has bottom racers and
 * the decor is not static. It then gives each layer's Scrolling a speed taken from the level's
 * track speed, or zero when static. The getters return high or normal road and cruising values
 * from Sky, Ground and Bottom, and StopScrolling and PauseScrolling act on every layer reference
 * Initialize kept.
 */
using UnityEngine;

public class Decor : MonoBehaviour {
	public SkyDecor Sky;
	public GroundDecor Ground;
	public BottomDecor Bottom;
	[Tooltip("How many pixels to shift layers up when there is a bottom track.")]
	public float LayerVerticalShiftWithBottomRacers;
	[Tooltip("Hazard buttons are centered between this Y and the screen's bottom.")]
	public float GameSceneBottomY;
	[Tooltip("Same as above, for a decor with bottom racers.")]
	public float GameSceneLowBottomY;

	Level _level;
	bool _static;
	
	GameObject _groundLayer;
	GameObject _groundLayerLip;
	GameObject _skyBackground;
	GameObject _skyParallaxDeep;
	GameObject _skyParallaxMiddle;
	GameObject _skyParallaxShallow;
	GameObject _bottomLayer;
	GameObject _bottomLayerLip;
	GameObject _bottomLayerDark;
	GameObject _bottomLayerDarkLip;
	GameObject _bottomLayerForeground;

	/// <summary>
	/// Absolute Y given to the ground layer before any bottom-racer shift; the bottom layer is set
	/// to the same Y.
	/// </summary>
	public const float K_POSITION_Y_GROUND = -768.0f;
	public const float K_POSITION_Y_BOTTOM_BKGD = -768.0f;

	public enum DecorPropAlignment {
		Top,
		Middle,
		Bottom
	}
	
	public enum DecorAmbientLighting{
		Sunlight,
		Moonlight,
		Sewers,
		Tunnel,
		Mine,
		Underwater,
		Sunset
	}
	
	void Start() {
	}
	
	/// <summary>
	/// A static decor never scrolls and never takes the bottom-racer shift, even when the level has
	/// bottom racers.
	/// </summary>
	public void Initialize(Level aLevel, bool aStatic=false) {
		_level = aLevel;
		_static = aStatic;
		
		// The sky background and ground layer are stored whether active or not, because later code
		// uses them without null checks. Optional layers are stored only when active, so an
		// inactive child leaves its field null and is skipped from then on.
		for(int i=0; i<transform.childCount; ++i) {
			Transform child = transform.GetChild(i);
			
			switch(child.name) {
			case "Sky_Layer_Background":
				_skyBackground = child.gameObject;
				break;
			case "Sky_Layer_Parallax_Deep":
				if(child.gameObject.activeSelf)
					_skyParallaxDeep = child.gameObject;
				else
					_skyParallaxDeep = null;
				break;
			case "Sky_Layer_Parallax_Middle":
				if(child.gameObject.activeSelf)
					_skyParallaxMiddle = child.gameObject;
				else
					_skyParallaxMiddle = null;
				break;
			case "Sky_Layer_Parallax_Shallow":
				if(child.gameObject.activeSelf)
					_skyParallaxShallow = child.gameObject;
				else
					_skyParallaxShallow = null;
				break;
			case "Ground_Layer":
				_groundLayer = child.gameObject;
				break;
			case "Ground_Layer_Lip":
				if(child.gameObject.activeSelf)
					_groundLayerLip = child.gameObject;
				else
					_groundLayerLip = null;
				break;
			case "Bottom_Layer":
				if(child.gameObject.activeSelf)
					_bottomLayer = child.gameObject;
				else
					_bottomLayer = null;
				break;
			case "Bottom_Layer_Lip":
				if(child.gameObject.activeSelf) {
					_bottomLayerLip = child.gameObject;
				}
				else
					_bottomLayerLip = null;
				break;
			case "Bottom_Layer_Dark":
				if(child.gameObject.activeSelf)
					_bottomLayerDark = child.gameObject;
				else
					_bottomLayerDark = null;
				break;
			case "Bottom_Layer_Dark_Lip":
				if(child.gameObject.activeSelf) {
					_bottomLayerDarkLip = child.gameObject;
				}
				else
					_bottomLayerDarkLip = null;
				break;
			case "Bottom_Layer_Foreground":
				if (child.gameObject.activeSelf) {
					_bottomLayerForeground = child.gameObject;
				}
				else
					_bottomLayerForeground = null;
				break;
			}
		}

        // On a dark bottom, the dark layers take over the bottom and lip references, so all later
        // positioning, speed and pause calls act on them. The lip is swapped only if a normal lip
        // was found.
        if (_level.IsBottomDark()) {
            _bottomLayer.SetActive(false);
            _bottomLayer = _bottomLayerDark;

            if (_bottomLayerLip != null) {
                _bottomLayerLip.SetActive(false);
                _bottomLayerLip = _bottomLayerDarkLip;
            }
        }
        else {
            if (_bottomLayerDark != null)
                _bottomLayerDark.SetActive(false);
            if (_bottomLayerDarkLip != null) {
                _bottomLayerDarkLip.SetActive(false);
            }
            Bottom.AmbientLighting = DecorAmbientLighting.Sunlight;
        }

        // Example: with LayerVerticalShiftWithBottomRacers at 100, the ground goes to -768 + 100 =
        // -668.
        float cGroundY;
		if(_level.HasBottomRacers() && !_static)
			cGroundY = K_POSITION_Y_GROUND + LayerVerticalShiftWithBottomRacers;
		else 
			cGroundY = K_POSITION_Y_GROUND;
		
		// The lip's gap to the ground is read before the ground moves, so the lip keeps its
		// spacing. A lip at -700 over a ground at -768 gives 68, and the lip then goes to -668 +
		// 68 = -600.
		float lipYOffset = 0.0f;
		if(_groundLayerLip != null) {
			lipYOffset = _groundLayerLip.transform.position.y - _groundLayer.transform.position.y;
		}
		
		_groundLayer.transform.position = new Vector3(_groundLayer.transform.position.x, cGroundY, _groundLayer.transform.position.z);
		if(_groundLayerLip != null) {
			_groundLayerLip.transform.position = new Vector3(_groundLayerLip.transform.position.x, cGroundY + lipYOffset, _groundLayerLip.transform.position.z);
		}
		
		if(!_static) {
			_groundLayer.GetComponent<Scrolling>().SetSpeed(_level.GetTrackSpeed());
			if(_groundLayerLip != null) {
				_groundLayerLip.GetComponent<Scrolling>().SetSpeed(_level.GetTrackSpeed());
			}
		}
		else {
			_groundLayer.GetComponent<Scrolling>().SetSpeed(0.0f);
			if(_groundLayerLip != null) {
				_groundLayerLip.GetComponent<Scrolling>().SetSpeed(0.0f);
			}
		}

		// Parallax speeds scale with track speed divided by 100. A DeepParallaxSpeed of 20 at
		// track speed 300 gives 20 * 3 = 60.
		if(_skyParallaxDeep != null) {
			if(!_static)
				_skyParallaxDeep.GetComponent<Scrolling>().SetSpeed(this.gameObject.GetComponent<Decor>().Sky.DeepParallaxSpeed * (_level.GetTrackSpeed() / 100.0f));
			else
				_skyParallaxDeep.GetComponent<Scrolling>().SetSpeed(0.0f);
		}
		if(_skyParallaxMiddle != null) {
			if(!_static)
				_skyParallaxMiddle.GetComponent<Scrolling>().SetSpeed(this.gameObject.GetComponent<Decor>().Sky.MiddleParallaxSpeed * (_level.GetTrackSpeed() / 100.0f));
			else
				_skyParallaxMiddle.GetComponent<Scrolling>().SetSpeed(0.0f);
		}
		if(_skyParallaxShallow != null) {
			if(!_static)
				_skyParallaxShallow.GetComponent<Scrolling>().SetSpeed(this.gameObject.GetComponent<Decor>().Sky.ShallowParallaxSpeed * (_level.GetTrackSpeed() / 100.0f));
			else
				_skyParallaxShallow.GetComponent<Scrolling>().SetSpeed(0.0f);
		}
		
		// Unlike the ground, sky layers are moved relative to their current Y rather than set to
		// an absolute value.
		float positionYOffset = 0.0f;
		if(_level.HasBottomRacers() && !_static)
			positionYOffset = LayerVerticalShiftWithBottomRacers;
		
		_skyBackground.transform.position = new Vector3(_skyBackground.transform.position.x, _skyBackground.transform.position.y + positionYOffset, _skyBackground.transform.position.z);
		if(_skyParallaxDeep != null)
			_skyParallaxDeep.transform.position = new Vector3(_skyParallaxDeep.transform.position.x, _skyParallaxDeep.transform.position.y + positionYOffset, _skyParallaxDeep.transform.position.z);
		if(_skyParallaxMiddle != null)
			_skyParallaxMiddle.transform.position = new Vector3(_skyParallaxMiddle.transform.position.x, _skyParallaxMiddle.transform.position.y + positionYOffset, _skyParallaxMiddle.transform.position.z);
		if(_skyParallaxShallow != null)
			_skyParallaxShallow.transform.position = new Vector3(_skyParallaxShallow.transform.position.x, _skyParallaxShallow.transform.position.y + positionYOffset, _skyParallaxShallow.transform.position.z);
		
		// The bottom track is only laid out and scrolled when racers run on it. Otherwise its
		// layers are deactivated, but the references are kept.
		if(_level.HasBottomRacers() && !_static) {
			// The gaps from the bottom layer to the lip and to the foreground are read before the
			// bottom layer moves, so both keep their placement relative to it.
			float offsetY = 0.0f;
			if(_bottomLayerLip != null) {
				offsetY = _bottomLayerLip.transform.position.y - _bottomLayer.transform.position.y;
			}
			float foregroundOffsetY = 0.0f;
			if (_bottomLayerForeground != null)
			{
				foregroundOffsetY = _bottomLayerForeground.transform.position.y - _bottomLayer.transform.position.y;
			}
			
			_bottomLayer.transform.position = new Vector3(_bottomLayer.transform.position.x, K_POSITION_Y_BOTTOM_BKGD, _bottomLayer.transform.position.z);
			if(_bottomLayerLip != null) {
				_bottomLayerLip.transform.position = new Vector3(_bottomLayerLip.transform.position.x, _bottomLayer.transform.position.y + offsetY, _bottomLayerLip.transform.position.z);
			}
			
			if (_bottomLayerForeground != null)
			{
				_bottomLayerForeground.transform.position = new Vector3(_bottomLayerForeground.transform.position.x, _bottomLayer.transform.position.y + foregroundOffsetY, _bottomLayerForeground.transform.position.z);
			}
			
			if(!_static) {
				_bottomLayer.GetComponent<Scrolling>().SetSpeed(_level.GetTrackSpeed());
				if(_bottomLayerLip != null) {
					_bottomLayerLip.GetComponent<Scrolling>().SetSpeed(_level.GetTrackSpeed());
				}
				if (_bottomLayerForeground != null)
				{
					_bottomLayerForeground.GetComponent<Scrolling>().SetSpeed(_level.GetTrackSpeed());
				}
			}
			else {
				_bottomLayer.GetComponent<Scrolling>().SetSpeed(0.0f);
				if(_bottomLayerLip != null) {
					_bottomLayerLip.GetComponent<Scrolling>().SetSpeed(0.0f);
				}
				if (_bottomLayerForeground != null)
				{
					_bottomLayerForeground.GetComponent<Scrolling>().SetSpeed(0.0f);
				}
			}
		}
		else {
			_bottomLayer.SetActive(false);
			if(_bottomLayerLip != null)
				_bottomLayerLip.SetActive(false);
			if(_bottomLayerForeground != null)
				_bottomLayerForeground.SetActive(false);
		}
	}
	
	/// <summary>
	/// Takes the bottom-racer flag as an argument instead of reading the level, so it can be asked
	/// before or without Initialize.
	/// </summary>
	public float GetGroundRoadCenterY(bool aHasBottomRacers) {
		if(aHasBottomRacers)
			return this.Ground.HighRoadCenterY;
		else
			return this.Ground.RoadCenterY;
	}

	/// <summary>
	/// Needs Initialize first, since it reads the stored level.
	/// </summary>
	public float GetGroundCruisingLevel() {
		if(_level.HasBottomRacers())
			return this.Ground.HighCruisingLevel;
		else
			return this.Ground.NormalCruisingLevel;
	}
	
	/// <summary>
	/// Returns the background's current Y, so after Initialize it includes any bottom-racer shift.
	/// </summary>
	public float GetSkyY() {
		return _skyBackground.transform.position.y;
	}

	public float GetSkyCruisingLevel() {
		if(_level.HasBottomRacers())
			return this.Sky.HighCruisingLevel;
		else
			return this.Sky.NormalCruisingLevel;
	}

	public float GetBottomRoadCenterY() {
		return this.Bottom.RoadCenterY;
	}

	public float GetBottomCruisingLevel() {
		return this.Bottom.CruisingLevel;
	}
	
	public float GetSceneBottomY(bool aHasBottomRacers) {
		if(aHasBottomRacers)
			return this.GameSceneLowBottomY;
		else
			return this.GameSceneBottomY;
	}
	
	/// <summary>
	/// Sets speed zero on every stored layer; optional layers that were not found are skipped. A
	/// later SetSpeed can start them again.
	/// </summary>
	public void StopScrolling() {
		if(_skyParallaxDeep != null) {
			_skyParallaxDeep.GetComponent<Scrolling>().SetSpeed(0.0f);
		}
		if(_skyParallaxMiddle != null) {
			_skyParallaxMiddle.GetComponent<Scrolling>().SetSpeed(0.0f);
		}
		if(_skyParallaxShallow != null) {
			_skyParallaxShallow.GetComponent<Scrolling>().SetSpeed(0.0f);
		}
		_groundLayer.GetComponent<Scrolling>().SetSpeed(0.0f);
		if(_groundLayerLip != null) {
			_groundLayerLip.GetComponent<Scrolling>().SetSpeed(0.0f);
		}
		if(_bottomLayer != null)
			_bottomLayer.GetComponent<Scrolling>().SetSpeed(0.0f);
		if(_bottomLayerLip != null)
			_bottomLayerLip.GetComponent<Scrolling>().SetSpeed(0.0f);
		if(_bottomLayerForeground != null)
			_bottomLayerForeground.GetComponent<Scrolling>().SetSpeed(0.0f);
	}
	
	/// <summary>
	/// Forwards the pause flag to each stored layer's Scrolling, including bottom layers that
	/// Initialize deactivated.
	/// </summary>
	public void PauseScrolling(bool aPause) {
		if(_skyParallaxDeep != null) {
			_skyParallaxDeep.GetComponent<Scrolling>().Pause(aPause);
		}
		if(_skyParallaxMiddle != null) {
			_skyParallaxMiddle.GetComponent<Scrolling>().Pause(aPause);
		}
		if(_skyParallaxShallow != null) {
			_skyParallaxShallow.GetComponent<Scrolling>().Pause(aPause);
		}
		_groundLayer.GetComponent<Scrolling>().Pause(aPause);
		if(_groundLayerLip != null) {
			_groundLayerLip.GetComponent<Scrolling>().Pause(aPause);
		}
		if(_bottomLayer != null)
			_bottomLayer.GetComponent<Scrolling>().Pause(aPause);
		if(_bottomLayerLip != null)
			_bottomLayerLip.GetComponent<Scrolling>().Pause(aPause);
		if(_bottomLayerForeground != null)
			_bottomLayerForeground.GetComponent<Scrolling>().Pause(aPause);
	}

	public bool IsBottomDark() {
		return _level.IsBottomDark();
	}
}
