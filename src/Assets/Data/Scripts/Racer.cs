/*
 * Drives one race competitor as a Unity MonoBehaviour. Initialize loads its sprites and screen
 * bounds and starts a once-per-second random speed variation; after that, each unpaused frame
 * Update moves it in x, bobs it in y and picks its sprite. Horizontal motion blends the racer's
 * own speed, a constant scroll, pack and sprint terms and effect rules into a target speed, and
 * the applied speed closes part of the gap to that target every frame. Hazard triggers start
 * boost, slow, knockout or ghost, each of which sets a flag and adds a timer component, with a
 * public On...Completed method that clears the flag; swap instead runs a shrink, move and grow
 * coroutine. The flags are shared by the movement, sprite and effect code, so starting one effect
 * cancels the ones it conflicts with, and Pause forwards to the timers and the audio source.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Derived racers can fill the three empty virtual hooks (InitShadow, UpdateOrientation,
/// UpdateShadow) and override OnKnockoutCompleted.
/// </summary>
public class Racer : MonoBehaviour
{
    /// <summary>
    /// Left edge of the race zone in world x. At or left of it, backward speed is damped or zeroed,
    /// and the speed-variation roll always succeeds with a forward sign.
    /// </summary>
    public const float  K_X_MIN                                 = -904.0f;
    /// <summary>
    /// Right edge. Initialize adds K_X_MAX_IPHONEX_SHIFT to it when the device check in
    /// Main.IsDeviceiPhoneX passes, which gives _xMax 650 + 194 = 844.
    /// </summary>
    public const float  K_X_MAX                                 = 650.0f;
    /// <summary>
    /// Width of the slowdown band before _xMax. With _xMax 650 the band starts at 530, and at x 590
    /// forward speed is scaled by (650 - 590) / 120 = 0.5.
    /// </summary>
    public const float  K_X_MAX_ZONE_WIDTH                      = 120.0f;
    public const float  K_X_MAX_IPHONEX_SHIFT                   = 194.0f;
    public const float  K_X_OUTSIDE_SCREEN_TELEPORT_THRESHOLD   = -1200.0f; // it's -1200 because the knockout skin is wider
    /// <summary>
    /// Where a racer that passed the threshold is placed. On the shifted device both the threshold
    /// and the destination move 194 further left, to -1394 and -1294.
    /// </summary>
    public const float  K_X_OUTSIDE_SCREEN_TELEPORT_DESTINATION = -1100.0f;
    public const float  K_X_OUTSIDE_SCREEN_TELEPORT_IPHONEX_SHIFT = 194.0f;
	/// <summary>
	/// The blocker racer uses this left edge instead of K_X_MIN, so it gets left-edge damping from
	/// -400 onward.
	/// </summary>
	public const float  K_X_MIN_BLOCKER                         = -400.0f;

    protected const float   K_SPEED_SCROLLING               = 5.0f;
    /// <summary>
    /// Percent chance per timer tick that a speed variation happens, checked against a roll of
    /// Random.Range(0.1, 100).
    /// </summary>
    protected const float   K_SPEED_VARIATION_PROBABILTY    = 60.0f;
    protected const float   K_SPEED_VARIATION_FREQUENCY     = 1.0f;
    protected const float   K_SPEED_VARIATION_MAX_HIGH      = 40.0f;
    protected const float   K_SPEED_VARIATION_MAX_HIGH_CHAMPION = 50.0f;
    protected const float   K_SPEED_VARIATION_MAX_LOW       = 40.0f;
    /// <summary>
    /// Fraction of the gap between applied and target speed that UpdateX closes each frame. It is
    /// also reused as the lower bound of the percent rolls and as the speed factor after a slow
    /// ends.
    /// </summary>
    protected const float   K_SPEED_VARIATION_DAMPING       = 0.1f;
    /// <summary>
    /// Percent of _PlaySpeed per pack step. A pack value of 2 at play speed 200 gives a modifier of
    /// 2 * 0.5 * 200 = 200.
    /// </summary>
    protected const float   K_SPEED_STEP_PACKINGOUT         = 50.0f;
    protected const float   K_SPEED_SPRINT_BOOST            = 30.0f;
    /// <summary>
    /// Serves as the 100 in percent conversions, and as the certain probability at the left edge.
    /// </summary>
    protected const float   K_BOOST_VALUE                   = 100.0f;
    protected const float   K_SLOW_VALUE                    = 70.0f;
    public const float      K_GHOST_TRANSPARENCY            = 0.4f;
    /// <summary>
    /// Extra height held by knocked-out runners (20) and by blockers (40), both while knocked out
    /// and when the knockout ends.
    /// </summary>
    private const float     K_KNOCKOUT_RUNNER_VERTICAL_SHIFT    = 20.0f;
    private const float     K_KNOCKOUT_BLOCKER_VERTICAL_SHIFT   = 40.0f;

    protected GameObject    _PackingGizmo;

    public  float       CruisingHeight              = 0.0f;
    public  float       OscillationSpeed            = 0.0f;
    public  float       OscillationAmplitude        = 0.0f;
    public  Sprite      FinishBadgeSprite;
    public  FinishBadgesManager.BadgeTextColor        BadgeTextColor;

    protected RacersEnum   _Name;
    protected TrackTypesEnum    _TrackType;
    protected float             _RoadCenterY;
    protected float             _PlaySpeed;

    /// <summary>
    /// The racer's own speed offset, changed by random variation and by effects. UpdateX adds the
    /// scroll and pack terms to it to form the target speed.
    /// </summary>
    protected float _Speed;
    protected float _ScrollingSpeed;
    /// <summary>
    /// Speed actually applied last frame. UpdateX blends from it, and a blocked racer reads the
    /// blocker's value through GetOldSpeed.
    /// </summary>
    protected float _OldSpeed;
    protected float _NewSpeed;
    /// <summary>
    /// Set by OnPack; it is zero when the racer is not packing out.
    /// </summary>
    protected float _PackSpeedModifier;
    protected bool  _PackingOut;

    protected float _OscillationAngle;

    /// <summary>
    /// Effect flags read across the movement, sprite, timer and hazard code to decide which rules
    /// apply.
    /// </summary>
    protected bool _Boosted;
    protected bool _Slowed;
    protected bool _Knockout;
    protected bool _Ghosted;
    protected bool _Teleporting;
    protected bool _Sprint;
    protected bool _Exhausted;
    protected bool _Pushing;
    protected bool _Finished;

    protected Decor.DecorAmbientLighting _AmbientLightingCondition;
    protected bool _Lighted;
    protected bool _Paused;
    /// <summary>
    /// Must be set through SetElasticSpeed before the good-guy racers move forward, because its
    /// default of 0 multiplies their positive non-sprint speed.
    /// </summary>
    protected float _ElasticSpeedFactor;
    protected bool _IsGoodGuy;
    /// <summary>
    /// The racer ahead that blocks this one. While it is set, UpdateX limits speed to the blocker's
    /// speed, boosts are cancelled in Update, and OnPack leaves the pack modifier at zero.
    /// </summary>
    protected GameObject _Blocker;
    protected bool _Blocking;

    /// <summary>
    /// Frames loaded from Resources under the racer's name. UpdateVisual indexes them as a lighting
    /// block plus a state offset.
    /// </summary>
    protected Sprite[] _Sprites;
    protected Sprite[] _BlockerHandSprites;
    protected int      _currentSpriteIndex;

    protected GameObject    _Shadow;
    protected AudioSource   _audioSource;
    protected GameSceneSoundsLister _sfxList;

    // these variables could be constants and there would be two deviceType-based conditional assignments instead of these for each racers creation.
    protected float         _xMax;
    protected float         _outsideScreenTeleportThreshold;
    protected float         _outsideScreenTeleportDestination;

    /// <summary>
    /// Must run before the first Update, which reads _Sprites and the bounds set here.
    /// SetCruisingHeight runs first so that CruisingHeight is in place for UpdateY.
    /// </summary>
    public void Initialize(RacersEnum aName, TrackTypesEnum aTrackType, float aCruisingHeight, float aRoadCenterY, float aPlaySpeed, Decor.DecorAmbientLighting aAmbientLighting)
    {
        _Name = aName;
        // Only the two racers named here count as good guys. IsGoodGuy reports this, and UpdateX
        // applies the elastic factor to them instead of the no-backward rule.
        if (_Name == RacersEnum.ritsuki || _Name == RacersEnum.fumiki)
        {
            _IsGoodGuy = true;
        }
        else
        {
            _IsGoodGuy = false;
        }

        _audioSource            = gameObject.GetComponent<AudioSource>();
        _TrackType              = aTrackType;
        SetCruisingHeight(aCruisingHeight);
        _RoadCenterY            = aRoadCenterY;
        _PlaySpeed              = aPlaySpeed;

        _OscillationAngle       = Random.Range(0.0f, 360.0f); // to get fluctuation in a way that the racers dont all look synced

        _Speed                  = 0.0f;
        _Paused                 = false;
        _AmbientLightingCondition = aAmbientLighting;

        // Spawned as a separate object, so OnVanishingCompleted destroys it explicitly.
        _PackingGizmo = (GameObject)Instantiate(Resources.Load("GizmoPacking"));

        // Loads every sprite in the resource '<racer>_sprite'. An empty result makes the index 0
        // access below throw.
        _Sprites            = Resources.LoadAll<Sprite>(_Name.ToString() + "_sprite");
        _currentSpriteIndex = 0;
        GetComponent<SpriteRenderer>().sprite = _Sprites[_currentSpriteIndex];

        _Lighted = true;
        InitShadow();

        _Blocker = null;
        _Blocking = false;
        // _Blocking is cleared just above, because blocker setup shows that state at once.
        if (_Name == RacersEnum.blocker)
        {
            SetUpBlocker();
        }

        if (_Name == RacersEnum.crashdummy)
        {
            this.GetComponent<Runner>().InitCrashDummy();
        }


        // initialize x positions specific to device type to avoid multiple gestions at runtime
        float tIphoneXShift = 0f;
        // When this device check passes, the right bound moves right and both off-screen teleport
        // points move left, by 194 each.
        if (Main.IsDeviceiPhoneX(false))
        {
            tIphoneXShift = K_X_MAX_IPHONEX_SHIFT;
        }
        _xMax = K_X_MAX + tIphoneXShift;

        float tIphoneXOutsideScreenTeleportShift = 0f;
        if (Main.IsDeviceiPhoneX(false))
        {
            tIphoneXOutsideScreenTeleportShift = K_X_OUTSIDE_SCREEN_TELEPORT_IPHONEX_SHIFT;
        }
        _outsideScreenTeleportThreshold = K_X_OUTSIDE_SCREEN_TELEPORT_THRESHOLD - tIphoneXOutsideScreenTeleportShift;
        _outsideScreenTeleportDestination = K_X_OUTSIDE_SCREEN_TELEPORT_DESTINATION - tIphoneXOutsideScreenTeleportShift;

        // Calls OnSpeedVariationTimer immediately and then every K_SPEED_VARIATION_FREQUENCY
        // seconds.
        InvokeRepeating("OnSpeedVariationTimer", 0.0f, K_SPEED_VARIATION_FREQUENCY);
    }

    /// <summary>
    /// Child 0 is the blocker's hand sprite. It gets the sorting layer of its track, starts hidden,
    /// and the '&lt;racer&gt;_hand_sprite' frames are loaded for ShowBlockingState.
    /// </summary>
    private void SetUpBlocker()
    {
        _BlockerHandSprites = Resources.LoadAll<Sprite>(_Name.ToString() + "_hand_sprite");

        if (_TrackType == TrackTypesEnum.top)
        {
            gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "layerRunners";
        }
        else if (_TrackType == TrackTypesEnum.bottom)
        {
            gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = "layerBottomRacers";
        }

        gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;

        ShowBlockingState(_Blocking);
    }

    /// <summary>
    /// Shows the first frame of any racer's sprite set, loaded by name and separate from this
    /// racer's own _Sprites. A crash dummy also gets its state-specific sprite from Runner.
    /// </summary>
    public void SetSpriteForPodium(RacersEnum aName, CrashDummyStatesEnum aCrashDummyState, bool aIsForCrashPodium)
    {
        Sprite[] tSprites = Resources.LoadAll<Sprite>(aName.ToString() + "_sprite");

        GetComponent<SpriteRenderer>().sprite = tSprites[0];

        if (aName == RacersEnum.crashdummy)
        {
            gameObject.GetComponent<Runner>().UpdateCrashDummySprite(aCrashDummyState, true, aIsForCrashPodium);
        }
    }

    /// <summary>
    /// Does nothing here; because it is virtual, a derived racer can create its shadow. Initialize
    /// calls it once.
    /// </summary>
    protected virtual void InitShadow()
    {
    }

    /// <summary>
    /// Per-frame driver. Paused racers and destroyed crash dummies skip everything; otherwise x, y,
    /// orientation and shadow update in that order, and then the sprite.
    /// </summary>
    private void Update()
    {
        if (_Paused)
        {
            return;
        }


        if (AmIDestroyedCrashDummy())
        {
            return;
        }

        UpdateX();
        UpdateY();
        UpdateOrientation();
        UpdateShadow();

        // A sprinting blocker is vanishing, so its sprite and hand stay as VanishBlocker left them
        // rather than being re-shown from _Blocking.
        if (!_Sprint || _Name != RacersEnum.blocker)
        {
            UpdateVisual();
        }

        // A blocked racer cannot keep a boost: any boost picked up while _Blocker is set is
        // cancelled here in the same frame.
        if (_Boosted && _Blocker != null)
        {
            if (gameObject.GetComponent<BoostTimer>() != null)
            {
                gameObject.GetComponent<BoostTimer>().Cancel();
            }

            _Boosted = false;
        }

        // The ghost racer is see-through whenever it is unlit, whatever the ghost timer state.
        if (_Name == RacersEnum.ghost)
        {
            _Ghosted = !_Lighted;
        }
    }

    /// <summary>
    /// Builds a target speed in steps, where each later step overrides or clamps the earlier ones,
    /// then moves x by the damped speed. The order matters: the edge rules, blocker caps and clamps
    /// come after the base speed, and the elastic factor comes last before damping.
    /// </summary>
    protected void UpdateX()
    {
        // Knocked-out, teleporting and exhausted racers drop the constant scroll.
        if (_Knockout || _Teleporting || _Exhausted)
        {
            _ScrollingSpeed = 0.0f;
        }
        else
        {
            _ScrollingSpeed = K_SPEED_SCROLLING;
        }

        float tSpeed;
        if (!_Sprint)
        {
            // Normal target speed, e.g. _Speed 20 + scroll 5 + pack 0 = 25.
            tSpeed = _Speed + _ScrollingSpeed + _PackSpeedModifier;
        }
        else
        {
            // Sprint clears exhaustion and adds the full play speed plus 30 percent. With
            // _PlaySpeed 200 and _Speed 0, the target is 0 + 5 + 200 + 60 = 265.
            _Exhausted = false;
            float tSprintBonus = _PlaySpeed * 0.3f;
            if (_Knockout || _Teleporting)
            {
                tSprintBonus = 0.0f;
            }
            tSpeed = _Speed + _ScrollingSpeed + _PlaySpeed + tSprintBonus;
        }

        // Outside sprint, exhaustion overrides everything above with a backward drift of 60
        // percent of play speed, e.g. -120 at 200.
        if (_Exhausted)
        {
            tSpeed = -_PlaySpeed * 0.6f;
        }

        // Near the left edge (and, for the blocker, from -400), backward motion is cut to zero
        // while the pack modifier is negative, or to 10 percent otherwise. A knocked-out racer
        // keeps its full backward speed.
        if (transform.position.x <= K_X_MIN || _Name == RacersEnum.blocker && transform.position.x <= K_X_MIN_BLOCKER)
        {
            if (tSpeed < 0)
            {
                if (_PackSpeedModifier < 0)
                {
                    tSpeed = 0;
                }
                else
                {
                    if (!_Knockout)
                    {
                        tSpeed *= K_SPEED_VARIATION_DAMPING;
                    }
                }
            }

            // A racer pushed past the off-screen threshold is moved right to the destination, e.g.
            // from -1250 to -1100.
            if (transform.position.x < _outsideScreenTeleportThreshold)
            {
                transform.position = new Vector2(_outsideScreenTeleportDestination, transform.position.y);
            }
        }

        // Inside the right band, forward speed shrinks linearly to zero at _xMax. Entering the
        // band starts one PushingTimer, guarded by _Pushing, and leaving it cancels the timer.
        if (transform.position.x >= _xMax - K_X_MAX_ZONE_WIDTH && !_Sprint)
        {
            if (tSpeed > 0f)
            {
                tSpeed *= (_xMax - transform.position.x) / K_X_MAX_ZONE_WIDTH;
            }
            if (!_Knockout && !_Exhausted && !_Pushing)
            {
                _Pushing = true;
                gameObject.AddComponent<PushingTimer>();
            }
        }
        else
        {
            _Pushing = false;
            if (gameObject.GetComponent<PushingTimer>() != null)
            {
                gameObject.GetComponent<PushingTimer>().Cancel();
            }
        }

        // A blocked racer cannot go faster than the blocker's last applied speed. Once its right
        // edge reaches 1.2 blocker widths before the blocker's x, it is pushed back at the blocker
        // speed minus the play speed.
        if (_Blocker != null)
        {
            float tBlockerSpeed = _Blocker.GetComponent<Racer>().GetOldSpeed();
            if (tBlockerSpeed - _OldSpeed < 0)
            {
                tSpeed = tBlockerSpeed;
            }

            if (gameObject.transform.position.x + GetComponent<BoxCollider2D>().size.x / 2
                >= (_Blocker.gameObject.transform.position.x - 1.2f * _Blocker.GetComponent<BoxCollider2D>().size.x))
            {
                tSpeed = tBlockerSpeed - 1 * _PlaySpeed;
            }
        }

        // Outside sprint, backward speed is floored at -_PlaySpeed. In sprint it is floored at 0,
        // and a slowed sprinter still keeps at least 30 percent of play speed.
        if (!_Sprint)
        {
            if (tSpeed < -_PlaySpeed)
            {
                tSpeed = -_PlaySpeed;
            }
        }
        else
        {
            if (tSpeed < 0)
            {
                tSpeed = 0;
            }

            if (_Slowed && tSpeed < _PlaySpeed * 0.3f)
            {
                tSpeed = _PlaySpeed * 0.3f;
            }
        }

        // While the knockout lasts, it is shortened through its timer on every frame in which the
        // racer is out of the main camera's view.
        if (_Knockout
            && !gameObject.GetComponent<SpriteRenderer>().IsVisibleFrom(Camera.main)
            && gameObject.GetComponent<KnockoutTimer>() != null)
        {
            gameObject.GetComponent<KnockoutTimer>().Shorten();
        }

        // When no effect is active, good guys scale positive non-sprint speed by the elastic
        // factor, and every other racer is kept from going backward unless exhausted.
        if (!_Knockout && !_Boosted && !_Slowed)
        {
            if (_Name == RacersEnum.ritsuki || _Name == RacersEnum.fumiki)
            {
                if (tSpeed > 0 && !_Sprint)
                {
                    tSpeed *= _ElasticSpeedFactor;
                }
            }
            else
            {
                if (tSpeed < 0
                    && !_Exhausted)
                {
                    tSpeed = 0;
                }
            }
        }

        // Closes 10 percent of the gap per frame, not scaled by Time.deltaTime: from 0 toward a
        // target of 100 the speed goes 10, then 19, then 27.1. Knockout uses 1, so its speed
        // change is immediate.
        float tDamping = K_SPEED_VARIATION_DAMPING;
        if (_Knockout)
        {
            tDamping = 1f;
        }
        _NewSpeed = _OldSpeed + (tSpeed - _OldSpeed) * tDamping;
        transform.position  = new Vector2(transform.position.x + _NewSpeed * Time.deltaTime, transform.position.y);
        // Stored for the next frame's blend and for racers that read GetOldSpeed.
        _OldSpeed           = _NewSpeed;
    }

    public void SetElasticSpeed(float aSpeedFactor)
    {
        _ElasticSpeedFactor = aSpeedFactor;
    }

    /// <summary>
    /// A teleporting racer keeps its y. Otherwise the racer bobs on a sine wave from CruisingHeight
    /// up to CruisingHeight + 2 * OscillationAmplitude, e.g. from 100 to 120 with an amplitude of
    /// 10.
    /// </summary>
    protected virtual void UpdateY()
    {
        if (_Teleporting)
        {
            return;
        }

        if (!_Knockout)
        {
            // The angle is in degrees and is wrapped back by 360 once it exceeds 360.
            _OscillationAngle += OscillationSpeed * Time.deltaTime;
            if (_OscillationAngle > 360.0f)
            {
                _OscillationAngle -= 360.0f;
            }

            float tCruisingHeight = CruisingHeight + OscillationAmplitude * (1.0f + Mathf.Sin(_OscillationAngle * Mathf.PI / 180.0f));
            if (_Name == RacersEnum.blocker)
            {
                // this blocker is the same as he is in main road: now he has a positive rotation.z (not negative) so he has to flip w.r.t. the case he has a negative rotation.z (he's now on not-main road)
                if (Mathf.Abs(transform.rotation.eulerAngles.z) >= 50.0f)
                    tCruisingHeight = CruisingHeight + K_KNOCKOUT_BLOCKER_VERTICAL_SHIFT + OscillationAmplitude * (1.0f + Mathf.Sin(_OscillationAngle * Mathf.PI / 180.0f));
            }

            transform.localPosition = new Vector2(transform.localPosition.x, tCruisingHeight);
        }
        else
        {
            // During a knockout, y eases each frame toward a resting height, covering 10 percent
            // of the remaining gap (30 percent for the blocker). Runners rest 20 above
            // CruisingHeight, blockers 40 above, and the ghost at CruisingHeight.
            float tDamping = K_SPEED_VARIATION_DAMPING;
            float lVerticalUpdateValue;
            if (_Name != RacersEnum.ghost)
            {
                lVerticalUpdateValue = (CruisingHeight + K_KNOCKOUT_RUNNER_VERTICAL_SHIFT - transform.localPosition.y) * tDamping;
                if (_Name == RacersEnum.blocker)
                {
                    tDamping = .3f;
                    lVerticalUpdateValue = (CruisingHeight + K_KNOCKOUT_BLOCKER_VERTICAL_SHIFT - transform.localPosition.y) * tDamping;
                }
            }
            else
            {
                lVerticalUpdateValue = (CruisingHeight - transform.localPosition.y) * tDamping;
            }

            transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + lVerticalUpdateValue);
            // At 270 degrees the sine is -1, so when the wave resumes it starts at CruisingHeight,
            // the bottom of its range.
            _OscillationAngle = 270.0f;
        }
    }

    /// <summary>
    /// Empty here; it is virtual and runs each frame after UpdateY.
    /// </summary>
    protected virtual void UpdateOrientation()
    {
    }

    /// <summary>
    /// The sprite index is a lighting block plus a state offset. Unlit runners use block 4
    /// (moonlight), 8 (sewers), 12 (tunnel or mine) or 16 (sunset); unlit flyers use 4 (moonlight)
    /// or 8 (sunset); everything else uses 0. The first matching state adds its offset: knockout 3,
    /// boost 1, slow 2, sprint 1. For example, an unlit runner in the sewers while slowed shows
    /// index 10.
    /// </summary>
    private void UpdateVisual()
    {
        int tSpriteIndex = 0;
        if (!_Lighted)
        {
            if (this.gameObject.CompareTag("tagRunner")
                || this.gameObject.CompareTag("tagSubRunner"))
            {
                if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Moonlight)
                {
                    tSpriteIndex = 4;
                }
                else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Sewers)
                {
                    tSpriteIndex = 8;
                }
                else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Tunnel)
                {
                    tSpriteIndex = 12;
                }
                else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Mine)
                {
                    tSpriteIndex = 12;
                }
                else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Sunset)
                {
                    tSpriteIndex = 16;
                }
            }
            else if (this.gameObject.CompareTag("tagFlyer"))
            {
                if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Moonlight)
                {
                    tSpriteIndex = 4;
                }
                else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Sunset)
                {
                    tSpriteIndex = 8;
                }
            }
        }

        if (_Knockout)
        {
            tSpriteIndex += 3;
        }
        else if (_Boosted)
        {
            tSpriteIndex += 1;
        }
        else if (_Slowed)
        {
            tSpriteIndex += 2;
        }
        else if (_Exhausted)
        {
            tSpriteIndex = tSpriteIndex;
        }
        else if (_Pushing)
        {
            tSpriteIndex = tSpriteIndex;
        }
        else if (_Sprint)
        {
            tSpriteIndex += 1;
        }

        // The renderer is only touched when the index changes.
        if (tSpriteIndex != _currentSpriteIndex)
        {
            GetComponent<SpriteRenderer>().sprite = _Sprites[tSpriteIndex];
            _currentSpriteIndex                   = tSpriteIndex;
        }

        // Alpha is 0.4 while ghosted. It is written on every call, so the end of a ghost restores
        // full opacity.
        if (_Ghosted)
        {
            gameObject.GetComponent<SpriteRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, K_GHOST_TRANSPARENCY);
        }
        else
        {
            gameObject.GetComponent<SpriteRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        // The blocker's hand and layering are refreshed from _Blocking every frame, which is how
        // SetBlockingStatus takes effect.
        if (_Name == RacersEnum.blocker)
        {
            ShowBlockingState(_Blocking);
        }

        if (_Name == RacersEnum.crashdummy)
        {
            gameObject.GetComponent<Runner>().UpdateWoundedSkinVisual();
        }

    }

    /// <summary>
    /// Empty here; it is virtual and runs each frame after UpdateOrientation.
    /// </summary>
    protected virtual void UpdateShadow()
    {
    }

    /// <summary>
    /// Flips the body and shows or hides the hand child. It needs _BlockerHandSprites, which only
    /// SetUpBlocker loads. Hand frames are 0 when lit; when unlit they are 1 for moonlight, 2 for
    /// sewers, 3 for tunnel or mine, and 0 for any other lighting. Blocking puts the body at order
    /// 10 over the hand at 9; otherwise the orders are 5 over 4.
    /// </summary>
    protected void ShowBlockingState(bool aBlocking)
    {
        gameObject.GetComponent<SpriteRenderer>().flipX = aBlocking;

        Transform tHand = gameObject.transform.GetChild(0);
        if (_Lighted)
        {
            tHand.gameObject.GetComponent<SpriteRenderer>().sprite = _BlockerHandSprites[0];
        }
        else
        {
            int tSpriteIndex = 0;
            if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Moonlight)
            {
                tSpriteIndex = 1;
            }
            else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Sewers)
            {
                tSpriteIndex = 2;
            }
            else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Tunnel)
            {
                tSpriteIndex = 3;
            }
            else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Mine)
            {
                tSpriteIndex = 3;
            }
            tHand.gameObject.GetComponent<SpriteRenderer>().sprite = _BlockerHandSprites[tSpriteIndex];
        }

        tHand.gameObject.GetComponent<SpriteRenderer>().enabled = aBlocking;
        // The hand's alpha is only set while it is shown, so that it matches the body's ghost
        // transparency.
        if (tHand.gameObject.GetComponent<SpriteRenderer>().enabled)
        {
            if (_Ghosted)
            {
                tHand.gameObject.GetComponent<SpriteRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, K_GHOST_TRANSPARENCY);
            }
            else
            {
                tHand.gameObject.GetComponent<SpriteRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }

        // "blocker" 's sprite stacking
        if (aBlocking)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 10;
            transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 9;
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = 5;
            transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
        }
    }

    /// <summary>
    /// Stops Update through _Paused and passes the flag to each timer component and Woodpecker
    /// found on the object. It then pauses or resumes the AudioSource, which must be present. The
    /// teleport coroutine also stops counting time while _Paused is set.
    /// </summary>
    public void Pause(bool aPause)
    {
        _Paused = aPause;

        if (gameObject.GetComponent<BoostTimer>() != null)
        {
            gameObject.GetComponent<BoostTimer>().Pause(aPause);
        }

        if (gameObject.GetComponent<SlowTimer>() != null)
        {
            gameObject.GetComponent<SlowTimer>().Pause(aPause);
        }

        if (gameObject.GetComponent<KnockoutTimer>() != null)
        {
            gameObject.GetComponent<KnockoutTimer>().Pause(aPause);
        }

        if (gameObject.GetComponent<GhostTimer>() != null)
        {
            gameObject.GetComponent<GhostTimer>().Pause(aPause);
        }

        if (gameObject.GetComponent<PushingTimer>() != null)
        {
            gameObject.GetComponent<PushingTimer>().Pause(aPause);
        }

        if (gameObject.GetComponent<ExhaustionTimer>() != null)
        {
            gameObject.GetComponent<ExhaustionTimer>().Pause(aPause);
        }

        if (gameObject.GetComponent<BlockerVanishingTimer>() != null)
        {
            gameObject.GetComponent<BlockerVanishingTimer>().Pause(aPause);
        }

        if (gameObject.GetComponent<Woodpecker>() != null)
        {
            gameObject.GetComponent<Woodpecker>().Pause(aPause);
        }

        AudioSource tAudioSource = gameObject.GetComponent<AudioSource>();
        if (_Paused)
        {
            tAudioSource.Pause();
        }
        else
        {
            tAudioSource.UnPause();
        }
    }

    /// <summary>
    /// Acts only when the lighting actually changes. It refreshes the sprite at once, even while
    /// paused, and a twin racer that becomes lit plays the reveal sound.
    /// </summary>
    public void Illuminate(bool aLighted)
    {
        if (_Lighted != aLighted)
        {

            _Lighted = aLighted;
            UpdateVisual();

            if (_Lighted)
            {
                if (_Name == RacersEnum.twinrunner || _Name == RacersEnum.twinflyer)
                {
                    _audioSource.PlayOneShot(_sfxList.SfxEvilTwinRevealed);
                }
            }

        }
    }

    public bool IsLighted()
    {
        return _Lighted;
    }

    /// <summary>
    /// Runs each tick while no effect is active and may nudge _Speed by a random percent of play
    /// speed. A roll in 0.1..100 at or below 60 (always at the left edge) triggers it. The sign
    /// turns negative on a second roll at or below 50, but never for the champion, while sprinting
    /// or at the left edge. The size is up to 40 percent, or 50 for the champion and the blocker.
    /// </summary>
    private void OnSpeedVariationTimer()
    {
        if (_Knockout || _Boosted || _Slowed || _Teleporting)
        {
            return;
        }

        float tProbaSpeedVariation = K_SPEED_VARIATION_PROBABILTY;
        float tSpeedVariationMax = K_SPEED_VARIATION_MAX_HIGH;
        if (_Name == RacersEnum.champion || _Name == RacersEnum.blocker)
        {
            tSpeedVariationMax = K_SPEED_VARIATION_MAX_HIGH_CHAMPION;
        }

        if (transform.position.x <= K_X_MIN)
        {
            tProbaSpeedVariation = K_BOOST_VALUE;
        }

        if (Random.Range(K_SPEED_VARIATION_DAMPING, K_BOOST_VALUE) <= tProbaSpeedVariation)
        {
            float tSign = 1f;
            if (transform.position.x > K_X_MIN && !_Sprint
                && _Name != RacersEnum.champion && Random.Range(K_SPEED_VARIATION_DAMPING, K_BOOST_VALUE) <= K_SPEED_VARIATION_MAX_HIGH_CHAMPION)
            {
                tSign = -1f;
            }
            float tSpeedVariation = tSign * Random.Range(0.0f, 1.0f) * tSpeedVariationMax;
            _Speed += tSpeedVariation / K_BOOST_VALUE * _PlaySpeed;

            // Clamped between -40 percent and the maximum percent of play speed. At _PlaySpeed
            // 200, _Speed stays within -80 and 80 (100 for the champion and the blocker).
            if (_Speed > tSpeedVariationMax / K_BOOST_VALUE * _PlaySpeed)
            {
                _Speed = tSpeedVariationMax / K_BOOST_VALUE * _PlaySpeed;
            }
            else if (_Speed < -0.4f * _PlaySpeed)
            {
                _Speed = -0.4f * _PlaySpeed;
            }
        }
    }

    /// <summary>
    /// Restarts any running boost by cancelling its timer before adding a new one, and ends slow,
    /// pushing and exhaustion. A negative _Speed is first raised to 0 and then play speed is added:
    /// at play speed 200, _Speed -50 becomes 200 and _Speed 30 becomes 230.
    /// </summary>
    protected void Boost()
    {
        if (gameObject.GetComponent<BoostTimer>() != null)
        {
            gameObject.GetComponent<BoostTimer>().Cancel();
        }
        _Boosted = true;


        if (_Slowed)
        {
            if (gameObject.GetComponent<SlowTimer>() != null)
            {
                gameObject.GetComponent<SlowTimer>().Cancel();
            }
            _Slowed = false;
        }

        if (gameObject.GetComponent<PushingTimer>() != null)
        {
            gameObject.GetComponent<PushingTimer>().Cancel();
        }
        _Pushing = false;

        if (gameObject.GetComponent<ExhaustionTimer>() != null)
        {
            gameObject.GetComponent<ExhaustionTimer>().Cancel();
        }
        _Exhausted = false;

        if (_Speed < 0)
        {
            _Speed = 0;
        }
        _Speed += 1 * _PlaySpeed;

        gameObject.AddComponent<BoostTimer>();

        _audioSource.PlayOneShot(_sfxList.SfxBoost);
    }

    /// <summary>
    /// Clears the boost and keeps 30 percent of the speed last applied, not of _Speed: an _OldSpeed
    /// of 250 leaves _Speed at 75.
    /// </summary>
    public void OnBoostCompleted()
    {
        _Boosted = false;
        _Speed = 0.3f * _OldSpeed;
    }

    /// <summary>
    /// Restarts any slow. A running boost is cancelled and its speed dropped to 0 first; then 70
    /// percent of play speed is subtracted, so _Speed 20 at 200 becomes -120. Pushing ends, but
    /// exhaustion is left as it is.
    /// </summary>
    protected void Slow()
    {
        if (gameObject.GetComponent<SlowTimer>() != null)
        {
            gameObject.GetComponent<SlowTimer>().Cancel();
        }
        _Slowed = true;
        if (_Boosted)
        {
            if (gameObject.GetComponent<BoostTimer>() != null)
            {
                gameObject.GetComponent<BoostTimer>().Cancel();
            }
            _Boosted = false;
            _Speed = 0.0f;
        }

        if (gameObject.GetComponent<PushingTimer>() != null)
        {
            gameObject.GetComponent<PushingTimer>().Cancel();
        }
        _Pushing = false;

        _Speed -= 0.7f * _PlaySpeed;
        gameObject.AddComponent<SlowTimer>();

        _audioSource.PlayOneShot(_sfxList.SfxSlow);
    }

    /// <summary>
    /// Leaves a small forward speed of 10 percent of play speed, e.g. 20 at 200.
    /// </summary>
    public void OnSlowCompleted()
    {
        _Slowed = false;
        _Speed = K_SPEED_VARIATION_DAMPING * _PlaySpeed;
    }

    /// <summary>
    /// Sets full backward speed, which UpdateX applies without damping, adds a KnockoutTimer, and
    /// ends pushing, exhaustion, boost and slow. A crash dummy is wounded instead of playing the
    /// knockout sound, and a twin racer knocked out while unlit notifies the GameData object.
    /// </summary>
    public void KnockOut()
    {
        _Knockout = true;
        _Speed = -_PlaySpeed;
        gameObject.AddComponent<KnockoutTimer>();

        if (gameObject.GetComponent<PushingTimer>() != null)
        {
            gameObject.GetComponent<PushingTimer>().Cancel();
        }
        _Pushing = false;

        if (gameObject.GetComponent<ExhaustionTimer>() != null)
        {
            gameObject.GetComponent<ExhaustionTimer>().Cancel();
        }
        _Exhausted = false;

        if (gameObject.GetComponent<BoostTimer>() != null)
        {
            gameObject.GetComponent<BoostTimer>().Cancel();
        }
        _Boosted = false;

        if (gameObject.GetComponent<SlowTimer>() != null)
        {
            gameObject.GetComponent<SlowTimer>().Cancel();
        }
        _Slowed = false;

        if (_Name == RacersEnum.crashdummy)
        {
            gameObject.GetComponent<Runner>().WoundCrashDummy();
        }
        else
        {
            _audioSource.PlayOneShot(_sfxList.SfxKnockout);
        }

        if (_Name == RacersEnum.twinrunner || _Name == RacersEnum.twinflyer)
        {
            if (!_Lighted)
            {
                GameObject.Find("GameData").SendMessage("OnTwinKnockedOutInDarkness");
            }
        }
    }

    /// <summary>
    /// Zeroes the racer's own speed and sets y to the same resting height that UpdateY eases toward
    /// during the knockout.
    /// </summary>
    public virtual void OnKnockoutCompleted()
    {
        _Knockout = false;
        _Speed = 0.0f;
        if (_Name != RacersEnum.ghost)
        {
            if (_Name != RacersEnum.blocker)
            {
                transform.localPosition = new Vector2(transform.localPosition.x, CruisingHeight + K_KNOCKOUT_RUNNER_VERTICAL_SHIFT);
            }
            else
            {
                transform.localPosition = new Vector2(transform.localPosition.x, CruisingHeight + K_KNOCKOUT_BLOCKER_VERTICAL_SHIFT);
            }
        }
        else
        {
            transform.localPosition = new Vector2(transform.localPosition.x, CruisingHeight);
        }
    }

    /// <summary>
    /// OnTriggerStay2D ignores hazards while _Ghosted is set, so the racer passes through them
    /// until the ghost ends.
    /// </summary>
    protected void Ghost()
    {
        _Ghosted = true;
        gameObject.AddComponent<GhostTimer>();

        _audioSource.PlayOneShot(_sfxList.SfxGhost);
    }

    public void OnGhostCompleted()
    {
        _Ghosted = false;
    }

    /// <summary>
    /// Trades x positions with the last racer on the same track, as reported by World, unless that
    /// racer is this one or either racer is already teleporting. Both OnTeleport calls read the
    /// other racer's x before either one moves, because the coroutine only rescales until its
    /// shrink completes.
    /// </summary>
    protected void Swap()
    {
        GameObject tSwappedTwin;

        tSwappedTwin = GameObject.Find("World").GetComponent<World>().GetLastRacerOnSpecificTrack(_TrackType);
        if (tSwappedTwin != this.gameObject && !_Teleporting && !tSwappedTwin.GetComponent<Racer>().IsTeleporting())
        {
            // the message is sent to the two racers to avoid waiting 2 frame updates to have 
            // the teleported racer know the swapping has happened
            tSwappedTwin.SendMessage("OnTeleport", transform.position.x);
            OnTeleport(tSwappedTwin.transform.position.x);

            _audioSource.PlayOneShot(_sfxList.SfxSwap);

            // GameData is notified when the racer sent to this racer's old position is a good guy.
            if (tSwappedTwin.GetComponent<Racer>().GetName() == RacersEnum.ritsuki || tSwappedTwin.GetComponent<Racer>().GetName() == RacersEnum.fumiki)
            {
                GameObject.Find("GameData").SendMessage("OnSwapGoodGuyToBetterPosition");
            }
        }
    }

    /// <summary>
    /// Starts a teleport to aPositionX. It sets backward speed, clears pushing, exhaustion, boost
    /// and slow but keeps any knockout, and runs the shrink, move and grow sequence.
    /// </summary>
    public void OnTeleport(float aPositionX)
    {
        _Teleporting = true;
        _Speed = -_PlaySpeed;

        if (gameObject.GetComponent<PushingTimer>() != null)
        {
            gameObject.GetComponent<PushingTimer>().Cancel();
        }
        _Pushing = false;

        if (gameObject.GetComponent<ExhaustionTimer>() != null)
        {
            gameObject.GetComponent<ExhaustionTimer>().Cancel();
        }
        _Exhausted = false;

        if (gameObject.GetComponent<BoostTimer>() != null)
        {
            gameObject.GetComponent<BoostTimer>().Cancel();
        }
        _Boosted = false;

        if (gameObject.GetComponent<SlowTimer>() != null)
        {
            gameObject.GetComponent<SlowTimer>().Cancel();
        }
        _Slowed = false;

        StartCoroutine(LerpTeleportationScale(transform.localScale, new Vector3(0.1f, 0.1f, 0.1f), 0.3f, aPositionX));
    }

    /// <summary>
    /// Scales from the start to the end scale over aDuration seconds of unpaused time. After a
    /// shrink it moves to aTeleportPositionX and calls itself to grow back, and that second call's
    /// x is not used. The grow phase ends the teleport and zeroes _Speed unless the racer is
    /// knocked out. For example, scale 1 shrinks to 0.1 in 0.3 s, jumps, and grows back in 0.3 s.
    /// </summary>
    private IEnumerator LerpTeleportationScale(Vector3 aStartScale, Vector3 aEndScale, float aDuration, float aTeleportPositionX)
    {
        float tTime = 0;
        while (tTime < aDuration)
        {
            transform.localScale = Vector3.Lerp(aStartScale, aEndScale, tTime / aDuration);
            yield return null;
            if (!_Paused)
            {
                tTime += Time.deltaTime;
            }
        }
        transform.localScale = aEndScale;

        yield return new WaitForSeconds(0.0f);

        // Shrink and grow are told apart by magnitude, so a start scale no larger than (0.1, 0.1,
        // 0.1) would skip the move and end the teleport at once.
        if (aStartScale.magnitude > aEndScale.magnitude)
        {
            transform.position = new Vector2(aTeleportPositionX, transform.position.y);
            StartCoroutine(LerpTeleportationScale(aEndScale, aStartScale, aDuration, 0.0f));
        }
        else
        {
            _Teleporting = false;
            if (!_Knockout)
            {
                _Speed = 0.0f;
            }
        }
    }

    /// <summary>
    /// Turns pushing into exhaustion: UpdateX then drives the racer backward at 60 percent of play
    /// speed until OnExhaustedCompleted.
    /// </summary>
    public void OnPushingCompleted()
    {
        _Exhausted = true;
        gameObject.AddComponent<ExhaustionTimer>();
    }

    /// <summary>
    /// Ends exhaustion with zero own speed.
    /// </summary>
    public void OnExhaustedCompleted()
    {
        _Exhausted = false;
        _Speed = 0;
    }

    /// <summary>
    /// aData.x &gt; 0 switches pack-out on, and aData.y, truncated to an int, gives the step count:
    /// y 2.7 at play speed 200 gives 2 * 0.5 * 200 = 200. While the racer is knocked out, boosted,
    /// slowed, teleporting or blocked, the call instead resets the modifier to 0. The champion,
    /// blocker and woodpecker ignore a negative value but keep their previous modifier.
    /// </summary>
    public void OnPack(Vector2 aData)
    {
        bool tSetGizmo = false;
        if (aData.x > 0)
        {
            tSetGizmo = true;
        }

        int tPackSpeedModifierValue = (int)aData.y;

        if (tSetGizmo && !_Knockout && !_Boosted && !_Slowed && !_Teleporting && _Blocker == null)
        {
            _PackingOut = true;
            if (tPackSpeedModifierValue < 0)
            {
                if (_Name == RacersEnum.champion || _Name == RacersEnum.blocker || _Name == RacersEnum.woodpecker)
                {
                    return;
                }
            }
            _PackSpeedModifier = tPackSpeedModifierValue * (K_SPEED_STEP_PACKINGOUT / 100.0f) * _PlaySpeed;
        }
        else
        {
            _PackingOut = false;
            _PackSpeedModifier = 0.0f;
        }
    }

    /// <summary>
    /// Runs on every frame of overlap, so ConsumeCollision decides whether a hazard fires. Hazards
    /// not visible from the main camera are removed instead of applied, and ghosted or knocked-out
    /// racers ignore hazards. Mirror racers get inverted effects: boost knocks them out, while slow
    /// and knockout boost them. Crossing the finish line reports to World only once.
    /// </summary>
    private void OnTriggerStay2D(Collider2D aOtherCollider)
    {
        if (aOtherCollider.CompareTag("tagHazard"))
        {
            if (_Ghosted || _Knockout)
            {
                return;
            }

            Hazard tHazard = aOtherCollider.gameObject.GetComponent<Hazard>();
            if (aOtherCollider.gameObject.GetComponent<SpriteRenderer>().IsVisibleFrom(Camera.main))
            {
                if (tHazard.ConsumeCollision())
                {
                    switch (tHazard.GetHazardType())
                    {
                        case TrackNodesEnum.boost:
                            if (_Name != RacersEnum.mirrorrunner && _Name != RacersEnum.mirrorflyer)
                            {
                                Boost();
                            }
                            else
                            {
                                KnockOut();
                            }
                            break;
                        case TrackNodesEnum.slow:
                            if (_Name != RacersEnum.mirrorrunner && _Name != RacersEnum.mirrorflyer)
                            {
                                Slow();
                            }
                            else
                            {
                                Boost();
                            }
                            break;
                        case TrackNodesEnum.knockout:
                            if (_Name != RacersEnum.mirrorrunner && _Name != RacersEnum.mirrorflyer)
                            {
                                KnockOut();
                            }
                            else
                            {
                                Boost();
                            }
                            break;
                        case TrackNodesEnum.ghost:
                            Ghost();
                            break;
                        case TrackNodesEnum.swap:
                            Swap();
                            break;
                    }
                }
            }
            else
            {
                tHazard.Remove();
            }
        }
        else if (aOtherCollider.CompareTag("tagFinishLine") && !_Finished)
        {
            _Finished = true;
            GameObject.Find("World").SendMessage("OnRacerCrossedFinishLine", gameObject);
        }
	}

    /// <summary>
    /// Nothing in this class sets _Sprint back to false. A blocker vanishes as soon as the sprint
    /// starts.
    /// </summary>
    protected void OnSprint()
    {
        _Sprint = true;
        if (_Name == RacersEnum.blocker)
        {
            VanishBlocker();
        }
    }

    /// <summary>
    /// Sets the racer that blocks this one; passing null clears it.
    /// </summary>
    public void Block(GameObject aBlocker)
    {
        _Blocker = aBlocker;
    }

    /// <summary>
    /// Plays the flip sound only on a real change and not while knocked out. The visual follows in
    /// the next UpdateVisual.
    /// </summary>
    public void SetBlockingStatus(bool aBlocking)
    {
        if (aBlocking != _Blocking)
        {
            if (!_Knockout)
            {
                _audioSource.PlayOneShot(_sfxList.SfxBlockerFlipping);
            }
        }

        _Blocking = aBlocking;
    }

    /// <summary>
    /// Hides the hand, disables the collider so no further triggers reach this racer, and adds a
    /// BlockerVanishingTimer.
    /// </summary>
    protected void VanishBlocker()
    {
        ShowBlockingState(false);
        gameObject.GetComponent<BoxCollider2D>().enabled = false;

        gameObject.AddComponent<BlockerVanishingTimer>();
    }

    /// <summary>
    /// Also destroys the shadow and the packing gizmo, since they are separate objects.
    /// </summary>
    public void OnVanishingCompleted()
    {
        Destroy(_Shadow);
        Destroy(_PackingGizmo);
        Destroy(gameObject);
    }

    public RacersEnum GetName()
    {
        return _Name;
    }

    public bool IsGoodGuy()
    {
        return _IsGoodGuy;
    }

    public TrackTypesEnum GetTrackType()
    {
        return _TrackType;
    }

    public float GetOldSpeed()
    {
        return _OldSpeed;
    }

    public void SetCruisingHeight(float aHeight)
    {
        CruisingHeight = aHeight;
    }

    public bool IsBoosted()
    {
        return _Boosted;
    }

    public bool IsSlowed()
    {
        return _Slowed;
    }

    public bool IsKnockout()
    {
        return _Knockout;
    }

    public bool IsTeleporting()
    {
        return _Teleporting;
    }

    public bool IsGhosted()
    {
        return _Ghosted;
    }

    public bool HasFinished()
    {
        return _Finished;
    }

    public void ForceFinish()
    {
        _Finished = true;
    }

    /// <summary>
    /// Returns true for any hazard type.
    /// </summary>
    public bool CanHazardBePutOn(string aHazardType)
    {
        return true;
    }

    /// <summary>
    /// Must be called before any sound plays, because _sfxList is assigned nowhere else.
    /// </summary>
    public void SetSFXList(GameSceneSoundsLister aSoundsList)
    {
        _sfxList = aSoundsList;
    }

    public AudioClip GetWoodpeckerSFX()
    {
        return _sfxList.SfxWoodpeckerKnocking;
    }

    /// <summary>
    /// A crash dummy with 0 hit points skips the normal update. It drifts left at play speed units
    /// per second, or stays in place while sprinting.
    /// </summary>
    private bool AmIDestroyedCrashDummy()
    {
        if (_Name == RacersEnum.crashdummy && gameObject.GetComponent<Runner>().GetCrashDummyHitPoints() == 0)
        {
            if (!_Sprint)
            {
                gameObject.transform.position = new Vector2(gameObject.transform.position.x - _PlaySpeed * Time.deltaTime, gameObject.transform.position.y);
            }
            return true;
        }
        return false;
    }
}
