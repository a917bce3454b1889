using System.Collections.Generic;

/// <summary>
/// The player's save, written to and read from XML by dataManager.
/// </summary>
[System.Serializable]
public class SaveDataClass
{
    public int versionNumber;
    public int runCount;
    public int indexPointCurrent;
    public int indexLevelCurrent;
    public string status;
    public List<SaveDataLevelElement> levelProgress = new List<SaveDataLevelElement>();
}

[System.Serializable]
public class SaveDataLevelElement
{
    public int levelid;
    public int numRuns;
    public float personalBest;
}
