/*
 * Caches the name list of each enum once, for reuse, and offers a check of whether a string is
 * exactly one of those names.
 */
using System;

public class GlobalEnums
{
    /// <summary>
    /// Enum.GetNames runs once, when the type is first used, so each lookup reuses the same arrays
    /// instead of building new ones.
    /// </summary>
    public static string[] ValidWorldsEnumStrings = Enum.GetNames(typeof(WorldsEnum));
    public static string[] DecorsEnumStrings = Enum.GetNames(typeof(DecorsEnum));
    public static string[] RunnersEnumStrings = Enum.GetNames(typeof(RunnersEnum));
    public static string[] FlyersEnumStrings = Enum.GetNames(typeof(FlyersEnum));
    public static string[] RacersEnumStrings = Enum.GetNames(typeof(RacersEnum));
    public static string[] TrackTypesEnumStrings = Enum.GetNames(typeof(TrackTypesEnum));
    public static string[] TrackNodesEnumStrings = Enum.GetNames(typeof(TrackNodesEnum));
    public static string[] LevelStylesEnumStrings = Enum.GetNames(typeof(LevelStylesEnum));
    public static string[] TutorialsEnumStrings = Enum.GetNames(typeof(TutorialsEnum));

    /// <summary>
    /// Uses ordinal, case-sensitive equality, so a string matching no name gives false, for example
    /// "City" against the lowercase city world name; an empty list also gives false.
    /// </summary>
    public static bool IsStringAmongEnum(string aStringValue, string[] aEnumStrings)
    {
        for(int i = 0; i < aEnumStrings.Length; i++)
        {
            if(aEnumStrings[i] == aStringValue)
            {
                return true;
            }
        }
        return false;
    }
}
