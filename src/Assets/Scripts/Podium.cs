/*
 * Builds the end-of-race podium scene. Awake finds the scene markers, hides their renderers and
 * loads the star and position-tag sprites. SetRacers then takes the final ranking and places the
 * top three racers on the gold, silver and bronze markers. It lines up any ritsuki or fumiki
 * ranked below third, adds the last-racer and crash-dummy bonus podiums when their flags ask for
 * them, and lights the mini stars that were earned. After that, ShootStars flies each lit star to
 * a StarCounter one at a time, chaining through tween completions, and sends OnStarShootingDone to
 * World when every star has been handled. SetRacers must run before ShootStars, because it fills
 * _miniStars and creates _shootingStar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Podium : MonoBehaviour
{
    /// <summary>
    /// Copy of the ranking given to SetRacers, with index 0 as first place; when _hasChampion is
    /// true, the last entry is the racer shown on the last-racer bonus podium.
    /// </summary>
    private List<RacersEnum> _rankedRacersNames = new List<RacersEnum>();
    private List<GameObject> _winners = new List<GameObject>();
    private List<GameObject> _noPodiumGoodGuys = new List<GameObject>();
    /// <summary>
    /// Filled gold, silver, bronze in that order, so index i is the marker for rank i.
    /// </summary>
    private List<GameObject> _winnersPositionMarkers = new List<GameObject>();
    private GameObject _lastRacer;
    private GameObject _crashedRacer;

    private GameObject _bonusPodiumMarker_Single;
    private GameObject _bonusPodiumMarker_Double1;
    private GameObject _bonusPodiumMarker_Double2;

    private GameObject _bonusRacerMarker_Single;
    private GameObject _bonusRacerMarker_Double1;
    private GameObject _bonusRacerMarker_Double2;

    private GameObject _noPodiumGoodGuysPositionMarker;

    /// <summary>
    /// Besides adding the last-racer podium, this flag picks between the single and double bonus
    /// markers and adds one extra mini star.
    /// </summary>
    private bool _hasChampion;
    /// <summary>
    /// Stars in shooting order: three gold, two silver, one bronze, then the last-racer star if
    /// _hasChampion, then the crash star if a dummy is present.
    /// </summary>
    private List<GameObject> _miniStars = new List<GameObject>();
    private GameObject _uiLastRacerLabel;

    private CrashDummyStatesEnum _crashDummyState;

    private const float K_SHOOTING_STAR_DURATION = 0.3f;

    /// <summary>
    /// Index into _miniStars of the next star ShootStars will look at; it only ever increases.
    /// </summary>
    private int _starShootingStep;
    private Sprite _starSpriteOn;
    private Sprite _starSpriteOff;
    /// <summary>
    /// One sprite object reused for every flight; its sprite is null while idle, so nothing is
    /// drawn between shots.
    /// </summary>
    private GameObject _shootingStar;

    /// <summary>
    /// Vertical offset returned by PrepareRacer unless the racer is a ghost, flyer or swimmer.
    /// </summary>
    private const float K_RUNNERS_VERTICAL_OFFSET = -2f;
    private const float K_GHOST_VERTICAL_OFFSET = 12f;

    private Sprite[] _positionTagSprites;

    /// <summary>
    /// Once the StarCounter holds this many stars, ShootOneStar animates nothing.
    /// </summary>
    private const int K_MAXIMUM_STAR_POTENTIAL = 9;
    private GameObject _lastRacerTag;
    private GameObject _crashedRacerTag;
    private GameObject _lastRacerShadow;
    private GameObject _crashedRacerShadow;

    private AudioSource _audioSource;

    /// <summary>
    /// Gap added to a racer's width when the off-podium racers are spaced in a row.
    /// </summary>
    private const float K_GOODGUYS_SPACING = 50f;

    private void Awake()
    {
        LocalizationScriptableObject sCurrentLocalization = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization;

        // Markers are only position anchors, so their renderers are switched off rather than the
        // objects being deactivated; their transforms are still read later.
        _winnersPositionMarkers.Add(GameObject.Find("racerMarker_Gold"));
        _winnersPositionMarkers.Add(GameObject.Find("racerMarker_Silver"));
        _winnersPositionMarkers.Add(GameObject.Find("racerMarker_Bronze"));
        for (int i = 0; i < 3; i++)
        {
            _winnersPositionMarkers[i].GetComponent<Renderer>().enabled = false;
        }

        _noPodiumGoodGuysPositionMarker = GameObject.Find("racerMarker_NoStarGoodGuys");
        _noPodiumGoodGuysPositionMarker.GetComponent<Renderer>().enabled = false;

        _bonusPodiumMarker_Single = GameObject.Find("bonusPodiumMarker_Single");
        _bonusPodiumMarker_Single.GetComponent<Renderer>().enabled = false;
       
        _bonusPodiumMarker_Double1 = GameObject.Find("bonusPodiumMarker_Double1");
        _bonusPodiumMarker_Double1.GetComponent<Renderer>().enabled = false;

        _bonusPodiumMarker_Double2 = GameObject.Find("bonusPodiumMarker_Double2");
        _bonusPodiumMarker_Double2.GetComponent<Renderer>().enabled = false;

        _bonusRacerMarker_Single = GameObject.Find("bonusRacerMarker_Single");
        _bonusRacerMarker_Single.GetComponent<Renderer>().enabled = false;

        _bonusRacerMarker_Double1 = GameObject.Find("bonusRacerMarker_Double1");
        _bonusRacerMarker_Double1.GetComponent<Renderer>().enabled = false;

        _bonusRacerMarker_Double2 = GameObject.Find("bonusRacerMarker_Double2");
        _bonusRacerMarker_Double2.GetComponent<Renderer>().enabled = false;

        // The tags stay inactive until SetLastRacer or SetCrashPodium positions and shows them.
        _lastRacerTag = GameObject.Find("LastRacerTag");
        _lastRacerTag.SetActive(false);
        _crashedRacerTag = GameObject.Find("CrashedRacerTag");
        _crashedRacerTag.SetActive(false);


        _starShootingStep = 0;
        _starSpriteOn = Resources.Load<Sprite>("podiumstar_on");
        _starSpriteOff = Resources.Load<Sprite>("podiumstar_off");

        // This sheet is indexed by rank (0 is first place), so it needs a sprite for every rank
        // that can get a position tag.
        _positionTagSprites = Resources.LoadAll<Sprite>(sCurrentLocalization.PositionTagsSpriteName);

        _audioSource = gameObject.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Reads ranks 0 to 2 without checks, so the list needs at least three entries; entries are
    /// appended to _rankedRacersNames, not replacing it.
    /// </summary>
    public void SetRacers(List<RacersEnum> aRankedRacers,
                          bool aHasChampion,
                          CrashDummyStatesEnum aCrashDummyState)
    {
        for (int i = 0; i < aRankedRacers.Count; i++)
        {
            _rankedRacersNames.Add(aRankedRacers[i]);
        }

        _hasChampion = aHasChampion;
        _crashDummyState = aCrashDummyState;

        // SetUpMiniStars relies on _hasChampion and _crashDummyState, which are assigned above.
        SetMainPodiumRacers();

        SetNoPodiumGoodGuys();

        SetBonusPodiums();

        SetUpMiniStars();

        // With a null sprite, this object stays invisible until ShootOneStar gives it the lit star
        // sprite.
        _shootingStar = (GameObject)Instantiate(Resources.Load("MiniStar"));

        _shootingStar.GetComponent<SpriteRenderer>().sprite = null;
        _shootingStar.GetComponent<SpriteRenderer>().sortingLayerName = "layerWorldUI";
        _shootingStar.GetComponent<SpriteRenderer>().sortingOrder = 2;
    }

    private List<GameObject> _winnersShadows = new List<GameObject>();

    /// <summary>
    /// For each of the top three ranks, this spawns the racer prefab named after its enum value and
    /// places it on that rank's marker. It also adds a ground shadow and a position tag.
    /// </summary>
    private void SetMainPodiumRacers()
    {
        _winnersShadows.Add(new GameObject("shadow_gold", typeof(SpriteRenderer)));
        _winnersShadows.Add(new GameObject("shadow_silver", typeof(SpriteRenderer)));
        _winnersShadows.Add(new GameObject("shadow_bronze", typeof(SpriteRenderer)));

        for (int i = 0; i < 3; i++)
        {
            _winners.Add((GameObject)Instantiate(Resources.Load(_rankedRacersNames[i].ToString())));

            // PrepareRacer freezes the racer and returns the offset that lines its collider up
            // with the marker.
            Vector2 vPositionOffset = PrepareRacer(_winners[i], _rankedRacersNames[i]);
            _winners[i].transform.position = new Vector2(_winnersPositionMarkers[i].transform.position.x + vPositionOffset.x,
                _winnersPositionMarkers[i].transform.position.y + vPositionOffset.y);

            PodiumFloating sFloatingController = _winners[i].gameObject.GetComponent<PodiumFloating>();

            if (sFloatingController != null)
            {
                sFloatingController.enabled = true;
                // Start phases of 0, 90 and 180 degrees keep the three winners from bobbing in
                // unison.
                sFloatingController.Initialize(_winnersPositionMarkers[i].transform.position.y + vPositionOffset.y, i * 90f);
            }

            _winnersShadows[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shadow_racer_gamescene");
            // The shadow uses the bare marker position, so it stays on the ground while the racer
            // floats above it.
            _winnersShadows[i].transform.position = _winnersPositionMarkers[i].transform.position;
            _winnersShadows[i].GetComponent<SpriteRenderer>().sortingLayerName = "layerGroundShadows";

            GameObject vPositionTag = (GameObject)Instantiate(Resources.Load("PositionTag"));
            vPositionTag.GetComponent<SpriteRenderer>().sprite = _positionTagSprites[i];
            // The tag height above the racer depends on type: runners get 160, flyers 100,
            // anything else 0.
            float vOffsetY = 0f;
            if (_winners[i].CompareTag("tagRunner"))
            {
                vOffsetY = 160f;
            }
            else if (_winners[i].CompareTag("tagFlyer"))
            {
                vOffsetY = 100f;
            }
            // Horizontally, the tag follows the shadow, which never moves, rather than the racer.
            vPositionTag.transform.position = new Vector2(_winnersShadows[i].transform.position.x + 3f,
                _winners[i].transform.position.y + vOffsetY);
        }
    }

    /// <summary>
    /// Collects ritsuki and fumiki ranked fourth or lower and centres them in a row on the
    /// off-podium marker, each with a shadow, a floating controller and a tag for its real rank.
    /// </summary>
    private void SetNoPodiumGoodGuys()
    {

        List<int> rankToOrder = new List<int>();
        List<Vector2> vPositionOffset = new List<Vector2>();

        for (int i = 0; i < _rankedRacersNames.Count; i++)
        {
            if (_rankedRacersNames[i] == RacersEnum.ritsuki || _rankedRacersNames[i] == RacersEnum.fumiki)
            {
                if (i > 2)
                {
                    // With a champion, the last slot belongs to the bonus podium. For example,
                    // with six racers and _hasChampion set, index 5 is skipped here because
                    // SetLastRacer shows it.
                    if (!_hasChampion || i != (_rankedRacersNames.Count - 1))
                    {
                        _noPodiumGoodGuys.Add((GameObject)Instantiate(Resources.Load(_rankedRacersNames[i].ToString())));
                        vPositionOffset.Add(PrepareRacer(_noPodiumGoodGuys[_noPodiumGoodGuys.Count - 1], _rankedRacersNames[i]));
                        // Keeps each racer's true rank so its tag uses the matching sprite rather
                        // than its row order.
                        rankToOrder.Add(i);
                    }
                }
            }
        }

        // Without this early return, the next line would index _noPodiumGoodGuys[0] on an empty
        // list.
        if (_noPodiumGoodGuys.Count == 0)
        {
            return;
        }

        // We take the first racer position, and then from there we space them out 
        // consistantly until we've taken everybody who is not on the podium in
        // consideration. We will preferably align this to the center of what was
        // the initial scene claim.
        float vXPosition = (_noPodiumGoodGuysPositionMarker.gameObject.transform.position.x - ((_noPodiumGoodGuys.Count - 1) / 2f) *
            (_noPodiumGoodGuys[0].GetComponent<Renderer>().bounds.size.x + K_GOODGUYS_SPACING));

        // Now distribute them.

        for (int i = 0; i < _noPodiumGoodGuys.Count; i++)
        {
            // Each racer is placed i steps from the start, with the step being its own width plus
            // K_GOODGUYS_SPACING.
            Vector2 vGoodGuyPosition = new Vector2(vXPosition + (i * (_noPodiumGoodGuys[i].GetComponent<Renderer>().bounds.size.x +
            K_GOODGUYS_SPACING)),
            _noPodiumGoodGuysPositionMarker.gameObject.transform.position.y);

            _noPodiumGoodGuys[i].transform.position = new Vector2(vGoodGuyPosition.x + vPositionOffset[i].x,
                vGoodGuyPosition.y + vPositionOffset[i].y);

            GameObject vShadow = new GameObject("shadow_lastracer", typeof(SpriteRenderer));
            vShadow.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shadow_racer_gamescene");
            vShadow.transform.position = vGoodGuyPosition;
            vShadow.GetComponent<SpriteRenderer>().sortingLayerName = "layerGroundShadows";

            PodiumFloating sFloatingController = _noPodiumGoodGuys[i].gameObject.GetComponent<PodiumFloating>();
            if (sFloatingController != null)
            {
                sFloatingController.enabled = true;
                // Phases 45, 135 and so on fall between the podium winners' phases.
                sFloatingController.Initialize(vGoodGuyPosition.y + vPositionOffset[i].y, (45f + i * 90f));
            }

            GameObject vPositionTag = (GameObject)Instantiate(Resources.Load("PositionTag"));
            // Looks up the tag sprite by real rank through rankToOrder, so seventh place gets
            // sprite 6.
            vPositionTag.GetComponent<SpriteRenderer>().sprite = _positionTagSprites[rankToOrder[i]];
            float vOffsetY = 0f;
            if (_noPodiumGoodGuys[i].CompareTag("tagRunner"))
            {
                vOffsetY = 160f;
            }
            else if (_noPodiumGoodGuys[i].CompareTag("tagFlyer"))
            {
                vOffsetY = 100f;
            }
            vPositionTag.transform.position = new Vector2(vShadow.transform.position.x + 3f,
                _noPodiumGoodGuys[i].transform.position.y + vOffsetY);
        }
    }

    /// <summary>
    /// Both bonus podiums can appear together; each setup method checks the other flag to pick its
    /// slot.
    /// </summary>
    private void SetBonusPodiums()
    {
        if (_hasChampion)
        {
            SetLastRacer(_rankedRacersNames[_rankedRacersNames.Count - 1]);
        }

        if (_crashDummyState != CrashDummyStatesEnum.nodummy)
        {
            SetCrashPodium();
        }
    }

    /// <summary>
    /// Uses the single-slot markers unless a crash podium is also shown; in that case this podium
    /// takes the Double1 slot and the crash podium takes Double2.
    /// </summary>
    private void SetLastRacer(RacersEnum aLastRacerName)
    {
        Vector2 vRacerMarker = _bonusRacerMarker_Single.transform.position;
        Vector2 vBonusPodiumMarker = _bonusPodiumMarker_Single.transform.position;

        if (_crashDummyState != CrashDummyStatesEnum.nodummy)
        {
            vRacerMarker = _bonusRacerMarker_Double1.transform.position;
            vBonusPodiumMarker = _bonusPodiumMarker_Double1.transform.position;
        }

        GameObject vPodium = (GameObject)Instantiate(Resources.Load("LastRacerPodium"));
        vPodium.transform.position = vBonusPodiumMarker;

        // The prefab is loaded by the enum value's name, as for every other racer.
        _lastRacer = (GameObject)Instantiate(Resources.Load(aLastRacerName.ToString()));

        Vector2 vPositionOffset = PrepareRacer(_lastRacer, aLastRacerName);
        _lastRacer.transform.position = new Vector2(vRacerMarker.x + vPositionOffset.x, vRacerMarker.y + vPositionOffset.y);

        PodiumFloating sFloatingController = _lastRacer.gameObject.GetComponent<PodiumFloating>();

        if (sFloatingController != null)
        {
            // Phase 270 starts this racer at the bottom of its bob.
            sFloatingController.Initialize(vRacerMarker.y + vPositionOffset.y, 270f);
            sFloatingController.enabled = true;
        }

        _lastRacerShadow = new GameObject("shadow_lastracer", typeof(SpriteRenderer));
        _lastRacerShadow.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shadow_racer_gamescene");
        _lastRacerShadow.transform.position = vRacerMarker;
        _lastRacerShadow.GetComponent<SpriteRenderer>().sortingLayerName = "layerGroundShadows";

        // Position Tag
        float vOffsetY = 260f;
        float vOffsetX = 3f;
        _lastRacerTag.transform.position = new Vector2(vBonusPodiumMarker.x + vOffsetX,
                                                        vBonusPodiumMarker.y + vOffsetY);
        _lastRacerTag.SetActive(true);
    }

    /// <summary>
    /// Places the crashdummy prefab on the crash podium, using Double2 when the last-racer podium
    /// is present and the single slot otherwise.
    /// </summary>
    private void SetCrashPodium()
    {
        Vector2 vRacerMarker = _bonusRacerMarker_Single.transform.position;
        Vector2 vBonusPodiumMarker = _bonusPodiumMarker_Single.transform.position;

        if (_hasChampion)
        {
            vRacerMarker = _bonusRacerMarker_Double2.transform.position;
            vBonusPodiumMarker = _bonusPodiumMarker_Double2.transform.position;
        }

        GameObject vPodium = (GameObject)Instantiate(Resources.Load("CrashPodium"));
        vPodium.transform.position = vBonusPodiumMarker;

        _crashedRacer = (GameObject)Instantiate(Resources.Load("crashdummy"));

        // Passing true lets the racer pick its crash-podium sprite together with _crashDummyState.
        Vector2 vPositionOffset = PrepareRacer(_crashedRacer, RacersEnum.crashdummy, true);
        _crashedRacer.transform.position = new Vector2(vRacerMarker.x + vPositionOffset.x, vRacerMarker.y + vPositionOffset.y);

        // A surviving dummy is drawn at 40% alpha with a matching faded shadow. A destroyed one
        // stays opaque, gets no shadow and is lowered 10 units.
        if (_crashDummyState != CrashDummyStatesEnum.destroyed)
        {
            float vAlpha = 0.4f;
            _crashedRacer.GetComponent<SpriteRenderer>().color = new Color(_crashedRacer.GetComponent<SpriteRenderer>().color.r, _crashedRacer.GetComponent<SpriteRenderer>().color.g,
                  _crashedRacer.GetComponent<SpriteRenderer>().color.b, vAlpha);

            _crashedRacerShadow = new GameObject("shadow_crashedracer", typeof(SpriteRenderer));
            _crashedRacerShadow.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shadow_racer_gamescene");
            _crashedRacerShadow.transform.position = vRacerMarker;
            _crashedRacerShadow.GetComponent<SpriteRenderer>().sortingLayerName = "layerGroundShadows";
            _crashedRacerShadow.GetComponent<SpriteRenderer>().color = new Color(_crashedRacerShadow.GetComponent<SpriteRenderer>().color.r, _crashedRacerShadow.GetComponent<SpriteRenderer>().color.g,
                  _crashedRacerShadow.GetComponent<SpriteRenderer>().color.b, vAlpha);
        }
        else
        {
            _crashedRacer.transform.position = new Vector2(_crashedRacer.transform.position.x, _crashedRacer.transform.position.y - 10f);
        }

        // Position Tag
        float vOffsetY = 260f;
        float vOffsetX = 3f;
        _crashedRacerTag.transform.position = new Vector2(vBonusPodiumMarker.x + vOffsetX,
                                                        vBonusPodiumMarker.y + vOffsetY);
        _crashedRacerTag.SetActive(true);

    }

    /// <summary>
    /// Sets the podium sprite and disables the Woodpecker, Runner, Flyer or Swimmer component so
    /// the racer no longer moves by itself. The return value is added to a marker position by every
    /// caller.
    /// </summary>
    private Vector2 PrepareRacer(GameObject aRacer, RacersEnum aName, bool aIsForCrashPodium = false)
    {
        aRacer.GetComponent<Racer>().SetSpriteForPodium(aName, _crashDummyState, aIsForCrashPodium);

        if (aRacer.GetComponent<Woodpecker>() != null)
        {
            aRacer.GetComponent<Woodpecker>().enabled = false;
        }

        // Runners sit 2 below the marker and the ghost runner 12 above. Flyers and swimmers are
        // raised by half their collider height, so a collider 40 tall gives 20.
        float yOffset = K_RUNNERS_VERTICAL_OFFSET;
        if (aRacer.CompareTag("tagRunner"))
        {
            if (aName == RacersEnum.ghost)
                yOffset = K_GHOST_VERTICAL_OFFSET;

            aRacer.GetComponent<Runner>().enabled = false;
        }
        else if (aRacer.CompareTag("tagFlyer"))
        {
            aRacer.GetComponent<Flyer>().enabled = false;

            yOffset = aRacer.GetComponent<BoxCollider2D>().size.y / 2f;
        }
        else if (aRacer.CompareTag("tagSwimmer"))
        {
            aRacer.GetComponent<Swimmer>().enabled = false;

            yOffset = aRacer.GetComponent<BoxCollider2D>().size.y / 2f;
        }

        // Adjustment because colision boxes aren't even
        float xOffset = -aRacer.GetComponent<BoxCollider2D>().offset.x;

        // Return offsets
        return new Vector2(xOffset, yOffset);
    }

    /// <summary>
    /// Gathers the scene's mini stars in shooting order and lights those that were earned.
    /// </summary>
    private void SetUpMiniStars()
    {
        _miniStars.Add(GameObject.Find("MiniStarGold1"));
        _miniStars.Add(GameObject.Find("MiniStarGold2"));
        _miniStars.Add(GameObject.Find("MiniStarGold3"));
        _miniStars.Add(GameObject.Find("MiniStarSilver1"));
        _miniStars.Add(GameObject.Find("MiniStarSilver2"));
        _miniStars.Add(GameObject.Find("MiniStarBronze"));

        if (_hasChampion)
        {
            _miniStars.Add(GameObject.Find("MiniStarLast"));
        }

        if (_crashDummyState != CrashDummyStatesEnum.nodummy)
        {
            _miniStars.Add(GameObject.Find("MiniStarCrash"));
        }

        Sprite vSpriteToDisplay;
        // A podium slot's stars are lit only when ritsuki or fumiki holds that rank; gold has
        // three stars, silver two and bronze one.
        if (_rankedRacersNames[0] == RacersEnum.ritsuki || _rankedRacersNames[0] == RacersEnum.fumiki)
        {
            vSpriteToDisplay = _starSpriteOn;
        }
        else
        {
            vSpriteToDisplay = _starSpriteOff;
        }
        _miniStars[0].GetComponent<SpriteRenderer>().sprite = vSpriteToDisplay;
        _miniStars[1].GetComponent<SpriteRenderer>().sprite = vSpriteToDisplay;
        _miniStars[2].GetComponent<SpriteRenderer>().sprite = vSpriteToDisplay;

        if (_rankedRacersNames[1] == RacersEnum.ritsuki || _rankedRacersNames[1] == RacersEnum.fumiki)
        {
            vSpriteToDisplay = _starSpriteOn;
        }
        else
        {
            vSpriteToDisplay = _starSpriteOff;
        }
        _miniStars[3].GetComponent<SpriteRenderer>().sprite = vSpriteToDisplay;
        _miniStars[4].GetComponent<SpriteRenderer>().sprite = vSpriteToDisplay;

        if (_rankedRacersNames[2] == RacersEnum.ritsuki || _rankedRacersNames[2] == RacersEnum.fumiki)
        {
            vSpriteToDisplay = _starSpriteOn;
        }
        else
        {
            vSpriteToDisplay = _starSpriteOff;
        }
        _miniStars[5].GetComponent<SpriteRenderer>().sprite = vSpriteToDisplay;

        // Index 6 exists here because _hasChampion added MiniStarLast right after the six podium
        // stars.
        if (_hasChampion && _rankedRacersNames[_rankedRacersNames.Count - 1] == RacersEnum.champion)
        {
            _miniStars[6].GetComponent<SpriteRenderer>().sprite = _starSpriteOn;
        }

        // Only a destroyed dummy earns its star. Its index is 6, or 7 when the last-racer star
        // comes before it.
        if (_crashDummyState != CrashDummyStatesEnum.nodummy && _crashDummyState == CrashDummyStatesEnum.destroyed)
        {
            int vStarLocation = 6;
            if (_hasChampion)
            {
                vStarLocation = 7;
            }
            _miniStars[vStarLocation].GetComponent<SpriteRenderer>().sprite = _starSpriteOn;
        }
    }

    /// <summary>
    /// Handles one lit star per call. Unlit stars are skipped by calling again at once, and a lit
    /// star starts a tween whose completion comes back here through TimeoutShootingStar. When the
    /// index passes the last star, World is told that shooting is done.
    /// </summary>
    public void ShootStars(GameObject aStarCounter)
    {
        if (_starShootingStep >= _miniStars.Count)
        {
            GameObject.Find("World").SendMessage("OnStarShootingDone");
            return;
        }

        GameObject vCurrentMiniStar = _miniStars[_starShootingStep];
        // The index is advanced before shooting, so the re-entry from the tween completion moves
        // on to the next star.
        _starShootingStep++;

        if (vCurrentMiniStar.GetComponent<SpriteRenderer>().sprite == _starSpriteOn)
        {
            ShootOneStar(aStarCounter, vCurrentMiniStar.transform.position.x, vCurrentMiniStar.transform.position.y);
        }
        else
        {
            ShootStars(aStarCounter);
        }
    }

    private void ShootOneStar(GameObject aStarCounter, float aStartX, float aStartY)
    {
        // At the cap, nothing is animated and no completion callback is scheduled.
        if (aStarCounter.GetComponent<StarCounter>().GetCount() >= K_MAXIMUM_STAR_POTENTIAL)
        {
            return;
        }

        _shootingStar.transform.position = new Vector2(aStartX, aStartY);
        _shootingStar.GetComponent<SpriteRenderer>().sprite = _starSpriteOn;

        // Scale, spin and move all last K_SHOOTING_STAR_DURATION, so they end together.
        LeanTween.scale(_shootingStar, new Vector3(2.39f, 2.39f), K_SHOOTING_STAR_DURATION);
        LeanTween.rotateAround(_shootingStar, new Vector3(0f, 0f, 1f), 360f, K_SHOOTING_STAR_DURATION);
        // The destination is the counter's first empty star at launch time; Add runs only after
        // landing.
        Vector2 vMove = new Vector2(aStarCounter.GetComponent<StarCounter>().GetFirstEmptyStar().transform.position.x,
                aStarCounter.GetComponent<StarCounter>().GetFirstEmptyStar().transform.position.y);
        // The counter is passed as the completion parameter because the callback receives only an
        // object.
        LeanTween.move(_shootingStar, vMove, K_SHOOTING_STAR_DURATION).setOnComplete(TimeoutShootingStar).setOnCompleteParam(aStarCounter);
    }

    /// <summary>
    /// Runs when a star lands: plays the sound, counts the star, then resets scale and hides the
    /// sprite so the object can be reused for the next flight.
    /// </summary>
    private void TimeoutShootingStar(object aStarCounter)
    {
        _audioSource.Play();
        GameObject vStarCounter = (GameObject)aStarCounter;
        vStarCounter.GetComponent<StarCounter>().Add(1);
        _shootingStar.transform.localScale = new Vector3(1f, 1f, 1f);
        _shootingStar.GetComponent<SpriteRenderer>().sprite = null;

        ShootStars(vStarCounter);
    }
}
