using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map as read from levels.json: area offsets, points with their paths, and levels.
/// </summary>
[System.Serializable]
public class WorldClass
{
    public string worldName;
    public List<AreaCodeClass> areaCodes;
    public List<PointClass> points;
    public List<LevelClass> levels;
}

[System.Serializable]
public class AreaCodeClass
{
    public string code;
    public Vector3 offset;
}

[System.Serializable]
public class PointClass
{
    public int index;
    public Vector3 location;
    // Hard indices of the linked points: forward, left, backward, right; 0 means no link.
    public int[] paths;
}

[System.Serializable]
public class LevelClass
{
    public int levelid;
    public int pointIndex;
    public string displayName;
    public string description;
    public string presetName;
}
