/*
 * Three serializable groups of Inspector settings for a race track's sky, ground and bottom
 * layers, which Unity can show and save as nested fields. Each group holds an ambient lighting
 * value, four tunnel prefabs of increasing length, a finish line sprite and vertical positions,
 * and the ground and bottom groups also hold road geometry.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using UnityEngine.UI;

[Serializable]
public class SkyDecor 
{
    /// <summary>
    /// The Range attribute limits these sliders to 0–100, so 50 means half the play speed.
    /// </summary>
    [Range(0, 100), Tooltip("In percentage of the play speed.")]
    public float DeepParallaxSpeed = 0;
    [Range(0, 100), Tooltip("In percentage of the play speed.")]
    public float MiddleParallaxSpeed = 0;
    [Range(0, 100), Tooltip("In percentage of the play speed.")]
    public float ShallowParallaxSpeed = 0;
    
    public Decor.DecorAmbientLighting AmbientLighting = Decor.DecorAmbientLighting.Sunlight;
    
    [Tooltip("Vertical position of tunnels (obstacles) when there is no bottom racers. The difference between high and normal cruising levels will be added to set the position of tunnels when there are bottom racers.")]
    public float TunnelsY = 0;
    /// <summary>
    /// Four prefab slots, one per tunnel length, all null until assigned.
    /// </summary>
    public GameObject ShortTunnel = null;
    public GameObject MediumTunnel = null;
    public GameObject LongTunnel = null;
    public GameObject ExtraLongTunnel = null;

    public Sprite FinishLineSprite = null;
    /// <summary>
    /// Per the tooltips, tunnels move up by HighCruisingLevel minus NormalCruisingLevel when there
    /// are bottom racers; with 3 and 1, a TunnelsY of 5 becomes 7.
    /// </summary>
    public float NormalCruisingLevel = 0;
    public float HighCruisingLevel = 0;
}

[Serializable]
public class GroundDecor
{
    public Decor.DecorAmbientLighting AmbientLighting = Decor.DecorAmbientLighting.Sunlight;
    public Sprite LightingDeviceSprite = null;
    [Tooltip("Vertical position of lighting devices when there is no bottom racers. The difference between high and normal cruising levels will be added to set the position of lighting devices when there are bottom racers.")]
    public float LightingDeviceY = 0;

    [Tooltip("Vertical position of tunnels (obstacles) when there is no bottom racers. Ground tunnel sprites should be bottom-aligned. The difference between high and normal cruising levels will be added to set the position of tunnels when there are bottom racers.")]
    public float TunnelsY = 0;
    public GameObject ShortTunnel = null;
    public GameObject MediumTunnel = null;
    public GameObject LongTunnel = null;
    public GameObject ExtraLongTunnel = null;

    public Sprite FinishLineSprite = null;
    public float NormalCruisingLevel = 0;
    public float HighCruisingLevel = 0;
    public float RoadCenterY = 0;
    /// <summary>
    /// The ground group keeps a second road center for high placement, while the bottom group has
    /// only one.
    /// </summary>
    public float HighRoadCenterY = 0;
    [Tooltip("Combined with road center y, this will be used for the placement of some track objects, like finish line and obstacles.")]
    public float RoadWidth = 0;
}

[Serializable]
public class BottomDecor
{
    public Decor.DecorAmbientLighting AmbientLighting = Decor.DecorAmbientLighting.Sunlight;
    public Sprite LightingDeviceSprite = null;
    /// <summary>
    /// Dark sprite variants appear only in the bottom group, beside the normal ones.
    /// </summary>
    public Sprite LightingDeviceDarkSprite = null;
    public float LightingDeviceY = 0;
    
    [Tooltip("Vertical position of tunnels (obstacles). Bottom tunnel sprites should be bottom-aligned.")]
    public float TunnelsY = 0;
    public GameObject ShortTunnel = null;
    public GameObject MediumTunnel = null;
    public GameObject LongTunnel = null;
    public GameObject ExtraLongTunnel = null;

    public Sprite FinishLineSprite = null;
    public Sprite FinishLineSpriteDark = null;
    /// <summary>
    /// A single cruising level here, while the sky and ground groups each keep normal and high
    /// levels.
    /// </summary>
    public float CruisingLevel = 0;
    public float RoadCenterY = 0;
    [Tooltip("Combined with road center y, this will be used for the placement of some track objects, like finish line and obstacles.")]
    public float RoadWidth = 0;
}
