/*
 * Pairs a hazard type, found by its enum name, with how many times that hazard can be used.
 */
using System;


public class HazardButtonData
{
    public TrackNodesEnum Type;
    public int Usage;

    public HazardButtonData(string aType, int aUsage)
    {
        // A name that matches no value leaves Type at the enum's zero value.
        foreach(TrackNodesEnum _eType in Enum.GetValues(typeof(TrackNodesEnum)))
        {
            if(_eType.ToString() == aType)
            {
                Type = _eType;
                break;
            }
        }
        Usage = aUsage;
    }


}
