/*
 * Editor-creatable level asset holding a world, a track speed and a track length as serialized
 * fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "level_", menuName = "Tiny Derby/Level", order = 2)]
[System.Serializable]
public class LevelScriptableObject : ScriptableObject
{
    public WorldsEnum World;
    public float TrackSpeed;
    public int TrackLength;

    public void OnEnable()
    {

    }
}
