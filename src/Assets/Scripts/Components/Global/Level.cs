/*
 * Holds one race level parsed from text lines of separator-split key and value fields, and answers
 * questions about its world, style, decor, track nodes, racers, hazard deck and stars. The
 * constructor fixes the hazard order, parses every line, then works out the star potential from
 * the parsed racer lists, so the Runners, Flyers and SubRunners lines must all be present by then.
 * Most values are kept as strings and turned into enums by name matching on each getter call. The
 * best star rating is stored in PlayerPrefs under a key built from the label, so SetLabel must be
 * called before any rating method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level
{
    /// <summary>
    /// Lines whose first field equals this marker are skipped entirely.
    /// </summary>
    private string commentMarker = "#";

    // From file.
    private WorldsEnum _worldEnum;
    private string _style;
    private string _decor;
    private float _trackSpeed;
    private string _tutorial;
    private HazardButtonData[] _hazardDeck;
    private string[] _flyers;
    private string[] _runners;
    private string[] _subRunners;
    private string[] _skyTrack;
    private string[] _groundTrack;
    private string[] _bottomTrack;
    private bool _isBottomDark;


    // Not from file
    private string[] _deckHazardsOrder;


    /// <summary>
    /// Most stars the level can award; set once by ComputeStarPotential.
    /// </summary>
    private int _starPotential;
    private int _starRating;

    /// <summary>
    /// Suffix of the PlayerPrefs rating key and the label shown on screen; null until SetLabel is
    /// called.
    /// </summary>
    private String _idLabel;
    private int _idNumber;


    public Level(List<string> aLines, char aFieldSeparator)
    {
        // Fixed order that maps the nth HazardDeck count to a hazard type; ParseHazardDeck reads
        // it, so it must be filled before ParseLines runs.
        _deckHazardsOrder = new string[5];
        _deckHazardsOrder[0] = TrackNodesEnum.boost.ToString();
        _deckHazardsOrder[1] = TrackNodesEnum.slow.ToString();
        _deckHazardsOrder[2] = TrackNodesEnum.knockout.ToString();
        _deckHazardsOrder[3] = TrackNodesEnum.swap.ToString();
        _deckHazardsOrder[4] = TrackNodesEnum.ghost.ToString();

        ParseLines(aLines, aFieldSeparator);
        ComputeStarPotential();

    }

    /// <summary>
    /// Each line is split and handled by its first field; unknown keys and blank lines match
    /// nothing and are ignored, and a repeated key overwrites the earlier value. Keys that carry a
    /// value read fields[1], so their lines need at least one separator.
    /// </summary>
    private void ParseLines(List<string> aLines, char aFieldSeparator)
    {
        for (int i = 0; i < aLines.Count; i++)
        {
            string _line = aLines[i];

            // Split keeps empty fields, so doubled or trailing separators produce blanks, which
            // the parse helpers skip.
            string[] _fields = _line.Split(aFieldSeparator);

            // Comment
            if (_fields[0] == commentMarker)
            {
                continue;
            }

            if (_fields[0] == "World")
            {
                // World becomes an enum right away, while Style and Decor stay strings until asked
                // for.
                _worldEnum = GetWorld(_fields[1]);
            }

            if (_fields[0] == "Style")
            {
                _style = _fields[1];
            }

            if (_fields[0] == "Decor")
            {
                _decor = _fields[1];
            }

            if (_fields[0] == "TrackSpeed")
            {
                // Invariant culture makes "1.5" parse the same whatever the device locale; a badly
                // formed number throws FormatException.
                _trackSpeed = float.Parse(_fields[1], System.Globalization.CultureInfo.InvariantCulture);
            }

            if (_fields[0] == "Tutorial")
            {
                _tutorial = _fields[1];
            }

            if (_fields[0] == "HazardDeck")
            {
                ParseHazardDeck(_fields);
            }

            if (_fields[0] == "Flyers")
            {
                _flyers = ParseRacers(_fields);
            }

            if (_fields[0] == "Runners")
            {
                _runners = ParseRacers(_fields);
            }

            if (_fields[0] == "SubRunners")
            {
                _subRunners = ParseRacers(_fields);
            }

            if (_fields[0] == "SkyTrack")
            {
                _skyTrack = ParseTrack(_fields);
            }

            if (_fields[0] == "GroundTrack")
            {
                _groundTrack = ParseTrack(_fields);
            }

            if (_fields[0] == "BottomTrack")
            {
                _bottomTrack = ParseTrack(_fields);
            }

            if (_fields[0] == "IsBottomDark")
            {
                // bool.Parse accepts true or false in any letter case and throws on anything else.
                _isBottomDark = bool.Parse(_fields[1]);
            }
        }
    }

    /// <summary>
    /// Takes the non-empty fields after the key as integer counts and pairs the kth count with the
    /// kth hazard in _deckHazardsOrder. Example: with a comma separator, "HazardDeck,2,,1" gives
    /// boost 2 and slow 1, because the blank field is skipped rather than read as zero.
    /// </summary>
    private void ParseHazardDeck(string[] aFields)
    {
        List<int> _usages = new List<int>();
        for (int j = 1; j < aFields.Length; j++)
        {
            if (aFields[j] != string.Empty)
            {
                _usages.Add(int.Parse(aFields[j]));
            }
        }
        _hazardDeck = new HazardButtonData[_usages.Count];
        for (int k = 0; k < _hazardDeck.Length; k++)
        {
            _hazardDeck[k] = new HazardButtonData(_deckHazardsOrder[k], _usages[k]);
        }
    }

    /// <summary>
    /// Makes two passes: the first counts non-empty entries so the result has exactly that size,
    /// and the second copies them in file order without the blanks.
    /// </summary>
    private string[] ParseRacers(string[] aFields)
    {
        int _racersCount = 0;
        int j;
        for (j = 1; j < aFields.Length; j++)
        {
            if (aFields[j] != string.Empty)
            {
                _racersCount++;
            }
        }
        string[] _result = new string[_racersCount];

        int _counter = 0;
        for (j = 1; j < aFields.Length; j++)
        {
            if (aFields[j] != string.Empty)
            {
                _result[_counter] = aFields[j];
                _counter++;
            }
        }
        return _result;
    }

    /// <summary>
    /// Same count-then-copy scheme as ParseRacers, giving node names in file order without blanks.
    /// </summary>
    private string[] ParseTrack(string[] aFields)
    {
        int _nodeCount = 0;
        for (int j = 1; j < aFields.Length; j++)
        {
            if (aFields[j] != string.Empty)
            {
                _nodeCount++;
            }
        }

        string[] _result = new string[_nodeCount];

        int _counter = 0;
        for (int j = 1; j < aFields.Length; j++)
        {
            if (aFields[j] != string.Empty)
            {
                _result[_counter] = (aFields[j]);
                _counter++;
            }
        }
        return _result;
    }

    /// <summary>
    /// Counts good racers (ritsuki among runners and sub-runners, fumiki among flyers), champions
    /// and crash dummies. One, two, or three or more good racers give 3, 5 or 6 stars, and champion
    /// and dummy each add at most one. Example: runners ritsuki, champion, champion, flyer fumiki
    /// and sub-runner crashdummy give 5 + 1 + 1 = 7; the highest possible total is 8.
    /// </summary>
    private void ComputeStarPotential()
    {
        int _championCount = 0;
        int _dummyCount = 0;
        int _goodCount = 0;


        // Count the runners.
        for (uint i = 0; i < _runners.Length; i++)
        {
            if (_runners[i] == RacersEnum.ritsuki.ToString())
            {
                _goodCount++;
            }
            if (_runners[i] == RacersEnum.champion.ToString())
            {
                _championCount++;
            }
            if (_runners[i] == RacersEnum.crashdummy.ToString())
            {
                _dummyCount++;
            }
        }

        // Count the flyers.
        for (uint i = 0; i < _flyers.Length; i++)
        {
            if (_flyers[i] == RacersEnum.fumiki.ToString())
            {
                _goodCount++;
            }
        }

        // Count the subrunners.
        for (uint i = 0; i < _subRunners.Length; i++)
        {
            if (_subRunners[i] == RacersEnum.ritsuki.ToString())
            {
                _goodCount++;
            }
            if (_subRunners[i] == RacersEnum.champion.ToString())
            {
                _championCount++;
            }
            if (_subRunners[i] == RacersEnum.crashdummy.ToString())
            {
                _dummyCount++;
            }
        }

        // Calculate the potential.
        int _goodStars = 0;

        if (_goodCount >= 3)
        {
            _goodStars = 6;
        }
        else if (_goodCount == 2)
        {
            _goodStars = 5;
        }
        else if (_goodCount == 1)
        {
            _goodStars = 3;
        }

        // Caps duplicates, so several champions or several dummies still add only one star each.
        if (_championCount > 1)
        {
            _championCount = 1;
        }

        if (_dummyCount > 1)
        {
            _dummyCount = 1;
        }

        _starPotential = _goodStars + _championCount + _dummyCount;
    }

    public int GetStarPotential()
    {
        return _starPotential;
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key never written, so a level never played rates zero.
    /// </summary>
    public int GetStarRating()
    {
        return PlayerPrefs.GetInt("PP_StarRating" + _idLabel);
    }

    /// <summary>
    /// Stores aStars only when it beats the saved rating, saves to disk at once and returns true;
    /// an equal or lower score leaves storage as it was and returns false.
    /// </summary>
    public bool CheckAndSetBestScore(int aStars)
    {
        if (aStars > PlayerPrefs.GetInt("PP_StarRating" + _idLabel))
        {
            PlayerPrefs.SetInt("PP_StarRating" + _idLabel, aStars);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the rating whatever its value, even below the saved one, and does not call
    /// PlayerPrefs.Save.
    /// </summary>
    public void DebugSetStarRating(int aStars)
    {
        PlayerPrefs.SetInt("PP_StarRating" + _idLabel, aStars);
    }

    public WorldsEnum GetWorld()
    {
        return _worldEnum;
    }

    /// <summary>
    /// Names that match no world, and a null name, fall back to stadium.
    /// </summary>
    private WorldsEnum GetWorld(string worldName)
    {
        WorldsEnum _worldEnum = WorldsEnum.stadium;
        if (worldName == WorldsEnum.stadium.ToString())
        {
            _worldEnum = WorldsEnum.stadium;
        }
        else if (worldName == WorldsEnum.city.ToString())
        {
            _worldEnum = WorldsEnum.city;
        }
        else if (worldName == WorldsEnum.forest.ToString())
        {
            _worldEnum = WorldsEnum.forest;
        }
        else if (worldName == WorldsEnum.mines.ToString())
        {
            _worldEnum = WorldsEnum.mines;
        }
        return _worldEnum;
    }

    /// <summary>
    /// Maps the stored style string to an enum; a null or unknown value gives normal.
    /// </summary>
    public LevelStylesEnum GetStyle()
    {
        LevelStylesEnum _style = LevelStylesEnum.normal;
        if (this._style == LevelStylesEnum.normal.ToString())
        {
            _style = LevelStylesEnum.normal;
        }
        else if (this._style == LevelStylesEnum.turbo.ToString())
        {
            _style = LevelStylesEnum.turbo;
        }
        return _style;
    }

    public String GetDecor()
    {
        return _decor;
    }

    /// <summary>
    /// Turns the chosen track's node names into enums by scanning every enum value for each node; a
    /// name that matches none leaves that slot at the enum's zero value. Track types without a case
    /// return an empty array, and the chosen track's line must have been parsed, or reading its
    /// Length throws.
    /// </summary>
    public TrackNodesEnum[] GetNodes(TrackTypesEnum aTrackType)
    {
        TrackNodesEnum[] _trackNodes;

        switch (aTrackType)
        {
            case TrackTypesEnum.ground:
                _trackNodes = new TrackNodesEnum[_groundTrack.Length];
                for (int i = 0; i < _groundTrack.Length; i++)
                {
                    foreach (TrackNodesEnum _eType in Enum.GetValues(typeof(TrackNodesEnum)))
                    {
                        if (_eType.ToString() == _groundTrack[i])
                        {
                            _trackNodes[i] = _eType;
                            break;
                        }
                    }
                }
                break;
            case TrackTypesEnum.sky:
                _trackNodes = new TrackNodesEnum[_skyTrack.Length];
                for (int i = 0; i < _skyTrack.Length; i++)
                {
                    foreach (TrackNodesEnum _eType in Enum.GetValues(typeof(TrackNodesEnum)))
                    {
                        if (_eType.ToString() == _skyTrack[i])
                        {
                            _trackNodes[i] = _eType;
                            break;
                        }
                    }
                }
                break;
            case TrackTypesEnum.bottom:
                _trackNodes = new TrackNodesEnum[_bottomTrack.Length];
                for (int i = 0; i < _bottomTrack.Length; i++)
                {
                    foreach (TrackNodesEnum _eType in Enum.GetValues(typeof(TrackNodesEnum)))
                    {
                        if (_eType.ToString() == _bottomTrack[i])
                        {
                            _trackNodes[i] = _eType;
                            break;
                        }
                    }
                }
                break;
            default:
                _trackNodes = new TrackNodesEnum[0];
                break;
        }

        return _trackNodes;
    }

    public bool HasRunners()
    {
        return (_runners.Length > 0);
    }

    public bool HasFlyers()
    {
        return (_flyers.Length > 0);
    }

    public bool HasSubRunners()
    {
        return (_subRunners.Length > 0);
    }

    /// <summary>
    /// Reads the same sub-runner list as HasSubRunners.
    /// </summary>
    public bool HasBottomRacers()
    {
        return (_subRunners.Length > 0);
    }

    public bool IsBottomDark()
    {
        return _isBottomDark;
    }

    /// <summary>
    /// Searches only runners and sub-runners, never flyers.
    /// </summary>
    public bool HasChampion()
    {
        for (uint i = 0; i < _runners.Length; i++)
        {
            if (_runners[i] == RacersEnum.champion.ToString())
            {
                return true;
            }
        }
        for (uint i = 0; i < _subRunners.Length; i++)
        {
            if (_subRunners[i] == RacersEnum.champion.ToString())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasGhost()
    {
        for (uint i = 0; i < _runners.Length; i++)
        {
            if (_runners[i] == RacersEnum.ghost.ToString())
            {
                return true;
            }
        }
        for (uint i = 0; i < _subRunners.Length; i++)
        {
            if (_subRunners[i] == RacersEnum.ghost.ToString())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasCrashDummy()
    {
        for (uint i = 0; i < _runners.Length; i++)
        {
            if (_runners[i] == RacersEnum.crashdummy.ToString())
            {
                return true;
            }
        }
        for (uint i = 0; i < _subRunners.Length; i++)
        {
            if (_subRunners[i] == RacersEnum.crashdummy.ToString())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same name-to-enum scan as GetNodes, keeping file order; unmatched names become the zero enum
    /// value.
    /// </summary>
    public RacersEnum[] GetRunners()
    {
        RacersEnum[] _racersEnum = new RacersEnum[_runners.Length];
        for (int i = 0; i < _runners.Length; i++)
        {
            foreach (RacersEnum racerEnum in Enum.GetValues(typeof(RacersEnum)))
            {
                if (racerEnum.ToString() == _runners[i])
                {
                    _racersEnum[i] = racerEnum;
                    break;
                }
            }
        }
        return _racersEnum;
    }

    public RacersEnum[] GetFlyers()
    {
        RacersEnum[] _racersEnum = new RacersEnum[_flyers.Length];
        for (int i = 0; i < _flyers.Length; i++)
        {
            foreach (RacersEnum racerEnum in Enum.GetValues(typeof(RacersEnum)))
            {
                if (racerEnum.ToString() == _flyers[i])
                {
                    _racersEnum[i] = racerEnum;
                    break;
                }
            }
        }
        return _racersEnum;
    }

    public RacersEnum[] GetSubRunners()
    {
        RacersEnum[] _racersEnum = new RacersEnum[_subRunners.Length];
        for (int i = 0; i < _subRunners.Length; i++)
        {

            foreach (RacersEnum racerEnum in Enum.GetValues(typeof(RacersEnum)))
            {
                if (racerEnum.ToString() == _subRunners[i])
                {
                    _racersEnum[i] = racerEnum;
                    break;
                }
            }
        }
        return _racersEnum;
    }

    public float GetTrackSpeed()
    {
        return _trackSpeed;
    }


    /// <summary>
    /// An empty, null or unmatched tutorial name gives Tutorial_None.
    /// </summary>
    public TutorialsEnum GetTutorial()
    {
        if (_tutorial == string.Empty)
        {
            return TutorialsEnum.Tutorial_None;
        }

        foreach (TutorialsEnum tEnum in Enum.GetValues(typeof(TutorialsEnum)))
        {
            if (tEnum.ToString() == _tutorial)
            {
                return tEnum;
            }
        }
        return TutorialsEnum.Tutorial_None;
    }

    /// <summary>
    /// Returns the level's own array, so a caller that changes Usage changes this level's deck.
    /// </summary>
    public HazardButtonData[] GetHazardButtons()
    {
        return _hazardDeck;
    }

    /// <summary>
    /// Adds up the usage count of every hazard; with counts 2, 0 and 1 it returns 3.
    /// </summary>
    public int GetHazardToolsTotalNumber()
    {
        int _result = 0;
        for (int i = 0; i < _hazardDeck.Length; i++)
        {
            _result += _hazardDeck[i].Usage;
        }

        return _result;
    }

    /// <summary>
    /// Two levels given the same label share one saved rating, since the label is the key suffix.
    /// </summary>
    public void SetLabel(String aString)
    {
        _idLabel = aString;
    }

    public String GetLabel()
    {
        return _idLabel;
    }

    public void SetNumber(int aNumber)
    {
        _idNumber = aNumber;
    }

    public int GetNumber()
    {
        return _idNumber;
    }
}
