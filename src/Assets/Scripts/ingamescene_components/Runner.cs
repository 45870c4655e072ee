/*
 * Drives a racer's look each frame through the base class overrides: UpdateOrientation eases the
 * sprite's tilt toward a target from speed or knockout and stores it in _currentOrientation, which
 * UpdateShadow then uses to place the shadow that InitShadow creates. For a crash dummy,
 * InitCrashDummy must run first to set three hit points, find the "woundedSkin" and "explosion"
 * children and load the sprite sheets. Each WoundCrashDummy call then removes a hit point. At
 * zero, coroutines chain an explosion, the destroyed sprite, a two second display and a fade.
 * UpdateWoundedSkinVisual swaps the wound overlay for lighting and ghosting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Runner : Racer {

    //Knockout variables
    private float _maxOrientation;
    /// <summary>
    /// Signed tilt in degrees, positive when the sprite is rotated clockwise (negative z); written
    /// by UpdateOrientation and read by UpdateShadow to shift the shadow.
    /// </summary>
    private float _currentOrientation;

    // Crash dummy variables
    private const int K_CRASHDUMMY_HITPOINTS = 3;
    private int _crashDummyHp;
    private GameObject _crashDummyWoundedSkin;
    private GameObject _crashDummyExplosion;
    private Sprite[] _woundedSprites1HP;
    private Sprite[] _woundedSprites2HP;
    private Sprite[] _destroyedSprites;
    /// <summary>
    /// Index into each wound sheet chosen by ambient lighting, from 0 to 4; index 5 is used
    /// separately for ghosted and podium overlays.
    /// </summary>
    private int _currentWoundedSkinSpriteIndex;
    /// <summary>
    /// Whether the ghosted overlay is currently applied, so UpdateWoundedSkinVisual rewrites sprite
    /// and colour only on a change.
    /// </summary>
    private bool _crashDummySkinGhosted;


    // Title: Updates the orientation of the Racer's Sprite
    // Description: Updates the orientation of the Racer when it is knocked out.
    protected override void UpdateOrientation()
    {
        // the ghost racer isn't knocked out? it is always hidden! :~)
        if (_Name == RacersEnum.ghost)
        {
            return;
        }

        // Destroyed crash dummy shouldn't have its sprite rotated.
        if (_Name == RacersEnum.crashdummy && _crashDummyHp == 0)
        {
            return;
        }

        _maxOrientation = 30.0f;

        // Turns Unity's 0 to 360 z angle into a signed tilt: z = 10 gives -10, z = 350 gives 10,
        // so a clockwise lean reads as positive.
        if (( transform.rotation.eulerAngles.z ) < 180.0)
            _currentOrientation = -transform.rotation.eulerAngles.z;
        else
            _currentOrientation = 360 - transform.rotation.eulerAngles.z;

        if (_currentOrientation >= 360.0f)
        {
            _currentOrientation -= 360.0f;
        }

        float tTargetRotation;

        float tDuration = 0.05f;
        float tForceFactor = 50.0f;

        if (!_Knockout)
        {
            if (_Name != RacersEnum.blocker)
            {
                // Lean grows with speed relative to play speed: _NewSpeed 5 at _PlaySpeed 10 gives
                // 15 degrees. It is capped at 30 below and zeroed when moving backwards.
                tTargetRotation = (_NewSpeed / Mathf.Abs( _PlaySpeed )) * _maxOrientation;
            }
            else
            {
                tTargetRotation = 0.0f;
            }

            if (tTargetRotation > _maxOrientation)
            {
                tTargetRotation = _maxOrientation;
            }

            if (_NewSpeed < 0.0f)
            {
                tTargetRotation = 0.0f;
            }

            // A z below 180 means the signed tilt is zero or negative, and the larger duration
            // factor eases it back faster.
            if ((transform.rotation.eulerAngles.z) < 180.0)
            {
                tDuration = 0.3f;
            }
        }
        else
        {
            // A knocked out racer tips toward -90 degrees, counterclockwise; a blocker goes
            // further, to -110.
            tTargetRotation = -90.0f;
            tDuration = 0.2f;

            if (_Name == RacersEnum.blocker)
            {
                tTargetRotation = -110.0f;
                tDuration = 0.2f;
            }
        }    

        // Proportional easing, where each frame turns by the remaining gap times 50 times the
        // duration factor times deltaTime. A 15 degree gap at factor 0.05 over a 0.016 s frame
        // turns 0.6 degrees. The minus sign makes positive targets lean clockwise.
        float tDeltaZRotation = (tTargetRotation - _currentOrientation) * tForceFactor * tDuration * Time.deltaTime;
        transform.Rotate(0.0f, 0.0f, -tDeltaZRotation);
    }


    // Title: Initialises shadow
    // Description: Initialises a shadow GameObject for the Racer
    protected override void InitShadow()
    {
        // The shadow is a separate GameObject with only a SpriteRenderer. Its sorting layer
        // follows the track type so it draws under the right scenery.
        _Shadow = new GameObject
        (
            "shadow",
            typeof(SpriteRenderer)
        );
        _Shadow.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shadow_racer_gamescene");
        if (_TrackType == TrackTypesEnum.ground)
        {
            _Shadow.GetComponent<SpriteRenderer>().sortingLayerName = "layerGroundShadows";
        }
        else
        {
            _Shadow.GetComponent<SpriteRenderer>().sortingLayerName = "layerBottomShadows";
        }
    }


    // Title: Updates shadow
    // Description: Updates the shadow Sprite according to ambient and racer states,
    //              also following the appropriate position and transform of the Racer
    protected override void UpdateShadow()
    {
        // Shadow x starts from the collider centre rather than the transform pivot.
        var tX = gameObject.transform.position.x + GetComponent<BoxCollider2D>().offset.x;

        // A knocked out racer hides its shadow, except the ghost racer, which keeps it.
        if (_Knockout)
        {
            if (_Name != RacersEnum.ghost)
            {
                _Shadow.GetComponent<SpriteRenderer>().enabled = false;
            }
            else
            {
                _Shadow.GetComponent<SpriteRenderer>().enabled = true;
            }
        }
        else
        {
            _Shadow.GetComponent<SpriteRenderer>().enabled = true;
        }

        // Shifts the shadow by half the collider height times the sine of the tilt. A 30 degree
        // lean moves it a quarter of the collider height toward the side the sprite leans.
        tX += GetComponent<BoxCollider2D>().size.y / 2.0f * Mathf.Sin(_currentOrientation * Mathf.PI / 180.0f);

        // The shadow always sits on the cruising height line, whatever the racer's own y.
        var tY = CruisingHeight;
        _Shadow.transform.position = new Vector3(tX, tY);

        float tShadowDynamicSizeDampWhenFlying = 0.2f;
        float tYDistUntilMaxScale = 12.0f;
        // Scale is 0.9 at cruising height and grows by 0.1 for every 12 units above it, reaching
        // 1.0 at 12 units up. Below that line it drops under 0.9.
        float tScale = 1.0f - tShadowDynamicSizeDampWhenFlying / 2.0f + (tShadowDynamicSizeDampWhenFlying / 2.0f) * ((gameObject.transform.position.y - CruisingHeight) / tYDistUntilMaxScale);
        _Shadow.transform.localScale = new Vector3(tScale, tScale, 1.0f);

        // shadow should act on Racer color so ghosting and lighting states will proc,
        // lightning animation want to go through the shadow if it wasn't here... Unity!
        float tAlpha = gameObject.GetComponent<SpriteRenderer>().material.color.a;
        // Only the alpha comes from the racer; the shadow keeps its own red, green and blue.
        _Shadow.GetComponent<SpriteRenderer>().material.color = new Color
        (
            _Shadow.GetComponent<SpriteRenderer>().material.color.r,
            _Shadow.GetComponent<SpriteRenderer>().material.color.g,
            _Shadow.GetComponent<SpriteRenderer>().material.color.b,
            tAlpha
        );
    }

    public void InitCrashDummy()
    {
        // Must run before any wound or sprite update. Children are matched by exact name, and a
        // missing child leaves its field null.
        _crashDummyHp = K_CRASHDUMMY_HITPOINTS;

        for (int tChildIndex = 0; tChildIndex < transform.childCount; ++tChildIndex)
        {
            Transform tChild = transform.GetChild(tChildIndex);

            if (tChild.name == "woundedSkin")
            {
                _crashDummyWoundedSkin = tChild.gameObject;
            }

            if (tChild.name == "explosion")
            {
                _crashDummyExplosion = tChild.gameObject;
            }
        }
      
        // The sheets are indexed by _currentWoundedSkinSpriteIndex and by 5, so each needs at
        // least six sprites.
        _woundedSprites1HP = Resources.LoadAll<Sprite>("crashdummy_wounds_2");
        _woundedSprites2HP = Resources.LoadAll<Sprite>("crashdummy_wounds_1");
        _destroyedSprites = Resources.LoadAll<Sprite>("crashdummy_destroyed");

        // Default day.   
        _currentWoundedSkinSpriteIndex = 0;
        _crashDummySkinGhosted = false;
    }

    public int GetCrashDummyHitPoints()
    {
        return _crashDummyHp;
    }

    public void WoundCrashDummy()
    {
        // Hit points go 3, 2, 1; the first two calls update the overlay and the third reaches 0
        // and runs the destruction branch.
        _crashDummyHp -= 1;

        if (_crashDummyHp > 0)
        {
            // The hit point count is cast straight to CrashDummyStatesEnum, so the enum's numeric
            // values must match the counts.
            UpdateCrashDummySprite((CrashDummyStatesEnum)_crashDummyHp);
            _audioSource.PlayOneShot(_sfxList.SfxKnockout);
        }
        else
        {
            // Removing a running KnockoutTimer stops it sending OnKnockoutCompleted after
            // destruction.
            if (gameObject.GetComponent<KnockoutTimer>() != null)
            {
                gameObject.GetComponent<KnockoutTimer>().Cancel();
            }

            // The disabled collider stops further collisions with the destroyed dummy.
            GetComponent<BoxCollider2D>().enabled = false;

            _audioSource.PlayOneShot(_sfxList.SfxCrashDummyDestruction);

            Destroy(_Shadow);

            _crashDummyExplosion.SetActive(true);
            StartCoroutine(LerpExplosionScale(new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1.0f, 1.0f, 1.0f), K_SPEED_VARIATION_DAMPING));

            GameObject.Find("GameData").SendMessage("OnCrashDummyDestruction");
        }

        // World is told of every wound, including the one that destroys the dummy.
        GameObject.Find("World").GetComponent<World>().SendMessage("OnCrashDummyWounded");

    }

    IEnumerator LerpExplosionScale(Vector3 aStartScale, Vector3 aEndScale, float aDuration)
    {
        float tTime = 0;

        // Time advances only on unpaused frames, so a pause freezes the explosion's growth. The
        // scale is set exactly to the end value after the loop.
        while (tTime < aDuration)
        {
            _crashDummyExplosion.transform.localScale = Vector3.Lerp(aStartScale, aEndScale, tTime / aDuration);

            yield return null;

            if (!_Paused)
            {
                tTime += Time.deltaTime;
            }
        }

        _crashDummyExplosion.transform.localScale = aEndScale;

        yield return new WaitForSeconds(K_SPEED_VARIATION_DAMPING);

        OnExplosionDone();
    }

    void OnExplosionDone()
    {
        // Clears the knockout tilt and drops the dummy 20 units below the road centre before the
        // destroyed sprite is shown.
        gameObject.transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0.0f);
        gameObject.transform.position = new Vector2(transform.position.x, _RoadCenterY - 20.0f);

        // Hit points are 0 here, so this relies on 0 casting to the destroyed state, which hides
        // the racer's own sprite.
        UpdateCrashDummySprite((CrashDummyStatesEnum)_crashDummyHp);

        // The overlay moves to layerHazards at order 0, so the wreck draws with hazards instead of
        // racers.
        _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sortingLayerName = "layerHazards";
        _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sortingOrder = 0;

        _crashDummyExplosion.SetActive(false);

        // Started by name, so StopCoroutine can stop it by the same name.
        StartCoroutine("DestroyedDummyShowTimer", 2.0f);
    }

    IEnumerator DestroyedDummyShowTimer(float aDuration)
    {
        // Counts down only on unpaused frames, then hands over to a half second fade.
        while (aDuration > 0.0f)
        {
            if (!_Paused)
            {
                aDuration -= Time.deltaTime;
            }

            yield return false;
        }

        StartCoroutine("DestroyedDummyFadeOut", 0.5f);
    }

    IEnumerator DestroyedDummyFadeOut(float aDuration)
    {
        float tTime = 0;

        while (tTime < aDuration)
        {
            // Fades the overlay from opaque white to fully clear, pausing with the game, then
            // deactivates it.
            _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.clear, tTime / aDuration);

            yield return null;

            if (!_Paused)
            {
                tTime += Time.deltaTime;
            }
        }

        _crashDummyWoundedSkin.SetActive(false);
    }

    /// <summary>
    /// Sets the wound overlay sprite for a state. Three hit points returns at once and leaves the
    /// overlay untouched. aFromPodium reloads the sheets and re-finds the overlay child, and
    /// aIsForCrashPodium forces sprite 5 at alpha 0.2.
    /// </summary>
    public void UpdateCrashDummySprite(CrashDummyStatesEnum aCrashDummyState, bool aFromPodium = false, bool aIsForCrashPodium = false)
    {
        if (aCrashDummyState == CrashDummyStatesEnum.threehitpoints)
        {
            return;
        }

        if (aFromPodium)
        {
            ///////////////////
            // This happens only because prefabs are forever preserved in memory once they are loaded onto a scene.
            _woundedSprites1HP = Resources.LoadAll<Sprite>("crashdummy_wounds_2");
            _woundedSprites2HP = Resources.LoadAll<Sprite>("crashdummy_wounds_1");
            _destroyedSprites = Resources.LoadAll<Sprite>("crashdummy_destroyed");
            ///////////////////

            for (int tChildIndex = 0; tChildIndex < transform.childCount; ++tChildIndex)
            {
                Transform tChild = transform.GetChild(tChildIndex);

                if (tChild.name == "woundedSkin")
                {
                    _crashDummyWoundedSkin = tChild.gameObject;
                }
            }
        }

        switch (aCrashDummyState)
        {
            case CrashDummyStatesEnum.twohitpoints:
                _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites2HP[_currentWoundedSkinSpriteIndex];
                
                if (aIsForCrashPodium)
                {
                    _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites2HP[5];
                    _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                }

                break;

            case CrashDummyStatesEnum.onehitpoint:
                _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites1HP[_currentWoundedSkinSpriteIndex];

                if (aIsForCrashPodium)
                {
                    _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites1HP[5];
                    _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                }

                break;

            case CrashDummyStatesEnum.destroyed:

                // Destruction in a race or on the crash podium hides the racer sprite, shows the
                // destroyed sprite and centres the overlay horizontally. Other podium views show
                // the one hit point wound instead.
                if (!aFromPodium || aIsForCrashPodium)
                {
                    gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _destroyedSprites[_currentWoundedSkinSpriteIndex];
                    _crashDummyWoundedSkin.transform.localPosition = new Vector2(0.0f, _crashDummyWoundedSkin.transform.localPosition.y);
                }
                else
                {
                    _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites1HP[_currentWoundedSkinSpriteIndex];
                }

                break;

            default:
                break;
        }

        // Every state but three hit points ends with the overlay active, including values no case
        // matches.
        _crashDummyWoundedSkin.SetActive(true);
    }

    public void UpdateWoundedSkinVisual()
    {
        // Does nothing until a first wound has activated the overlay.
        if (!_crashDummyWoundedSkin.activeSelf)
        {
            return;
        }

        int tDesiredSpriteIndex = 0;
        bool tDoWoundedSkinUpdate = false;

        // A lighted racer always uses index 0. Otherwise Moonlight gives 1, Sewers 2, Tunnel and
        // Mine 3, Sunset 4, and any other condition 0.
        if (!_Lighted)
        {
            // 0 is default: day time
            if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Moonlight)
            {
                tDesiredSpriteIndex = 1;
            }
            else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Sewers)
            {
                tDesiredSpriteIndex = 2;
            }
            else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Tunnel)
            {
                tDesiredSpriteIndex = 3;
            }
            else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Mine)
            {
                tDesiredSpriteIndex = 3;
            }
            else if (_AmbientLightingCondition == Decor.DecorAmbientLighting.Sunset)
            {
                tDesiredSpriteIndex = 4;
            }
        }

        // A new index redraws the plain lighting sprite, so the flag forces the ghost branch below
        // to reapply its sprite and colour.
        if (tDesiredSpriteIndex != _currentWoundedSkinSpriteIndex)
        {
            _currentWoundedSkinSpriteIndex = tDesiredSpriteIndex;
            UpdateCrashDummySprite((CrashDummyStatesEnum)_crashDummyHp);
            tDoWoundedSkinUpdate = true;
        }

        // Ghosted uses sprite 5 at alpha 0.2. The destroyed state has no case here, so only its
        // colour changes.
        if (_Ghosted)
        {
            if (!_crashDummySkinGhosted || tDoWoundedSkinUpdate)
            {
                switch ((CrashDummyStatesEnum)_crashDummyHp)
                {
                    case CrashDummyStatesEnum.twohitpoints:
                        _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites2HP[5];
                        break;

                    case CrashDummyStatesEnum.onehitpoint:
                        _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites1HP[5];
                        break;

                }

                _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);

                _crashDummySkinGhosted = true;
            }
        }
        else
        {
            // On leaving ghost mode, or after an index change, the lighting sprite and full
            // opacity come back.
            if (_crashDummySkinGhosted || tDoWoundedSkinUpdate)
            { 
                switch ((CrashDummyStatesEnum)_crashDummyHp)
                {
                    case CrashDummyStatesEnum.twohitpoints:
                        _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites2HP[_currentWoundedSkinSpriteIndex];
                        break;

                    case CrashDummyStatesEnum.onehitpoint:
                        _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().sprite = _woundedSprites1HP[_currentWoundedSkinSpriteIndex];
                        break;

                }

                _crashDummyWoundedSkin.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

                _crashDummySkinGhosted = false;
            }
        }
    }

    public GameObject GetCrashDummyWoundedSkin()
    {
        return _crashDummyWoundedSkin;
    }
}
