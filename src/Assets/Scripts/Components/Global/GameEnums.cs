// The game's enums, as their users across the scripts name them (GlobalEnums lists several by name).

public enum WorldsEnum
{
    /// <summary>
    /// ScrollSnapRect uses these values cast to int as page indexes, from stadium at 0 to mines at
    /// 3; NoWorlds, at 4, comes after the episodes.
    /// </summary>
    stadium,
    city,
    forest,
    mines,
    NoWorlds
}

/// <summary>
/// Runners are numbered 0 to 6 and flyers from 200 (fumiki 200 to woodpecker 203). The runner
/// values equal RunnersEnum's, but FlyersEnum counts from 0, so a cast between the enums carries
/// runners across but not flyers.
/// </summary>
public enum RacersEnum
{
    // Runners
    ritsuki = 0,
    champion,
    crashdummy,
    blocker,
    twinrunner,
    ghost,
    mirrorrunner,

    // Flyers
    fumiki = 200,
    twinflyer,
    mirrorflyer,
    woodpecker
}

public enum RunnersEnum
{
    ritsuki,
    champion,
    crashdummy,
    blocker,
    twinrunner,
    ghost,
    mirrorrunner
}

public enum FlyersEnum
{
    fumiki,
    twinflyer,
    mirrorflyer,
    woodpecker
}

public enum DecorsEnum
{
    decor_stadium,
    decor_city,
    decor_city_night,
    decor_forest,
    decor_forest_night,
    decor_mines
}

public enum TrackTypesEnum
{
    ground,
    sky,
    bottom,
    top
}

public enum TrackNodesEnum
{
    none,
    boost,
    slow,
    knockout,
    swap,
    ghost,
    finish,
    light,
    tunnel_1,
    tunnel_3,
    tunnel_3L,
    tunnel_5
}

public enum LevelStylesEnum
{
    normal,
    turbo
}

/// <summary>
/// Tutorial_None is 0, the default value. Every other value gets a tutorial scene of its own.
/// </summary>
public enum TutorialsEnum
{
    Tutorial_None,
    Tutorial_HowToPlay,
    Tutorial_Hazard_Knockout,
    Tutorial_Character_Champion,
    Tutorial_Hazard_Swap,
    Tutorial_Flyers,
    Tutorial_Hazard_Ghost,
    Tutorial_Obstacles,
    Tutorial_Night,
    Tutorial_Character_Twin,
    Tutorial_Character_Blocker,
    Tutorial_Character_Ghost,
    Tutorial_Character_Woodpecker,
    Tutorial_TurboRace,
    Tutorial_Character_CrashDummy,
    Tutorial_Character_Mirror
}

/// <summary>
/// Each value is the number of hit points left, from 3 down to destroyed at 0; nodummy is -1.
/// </summary>
public enum CrashDummyStatesEnum
{
    destroyed = 0,
    onehitpoint = 1,
    twohitpoints = 2,
    threehitpoints = 3,
    nodummy = -1
}

/// <summary>
/// ok and unlocked share the value 0, so a comparison with either name also matches the other.
/// </summary>
public enum EpisodeAvailabilityEnum
{
    unlocked,
    ok = unlocked,
    locked,
    purchase
}

public enum EpisodeAcquisitionTypeEnum
{
    free,
    purchase,
    trialOrPurchase
}

/// <summary>
/// Numbering starts at 1, so the default value 0 names no language.
/// </summary>
public enum LocalizationsEnum
{
    english = 1,
    french = 2,
    italian = 3,
    german = 4,
    spanish = 5,
    chinese = 6
}
