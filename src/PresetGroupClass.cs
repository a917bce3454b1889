/*
 * Holds presets.json as a named group of presets; each preset carries labelled float values, waves
 * of object names and a plain object list.
 */
using System.Collections.Generic;

/// <summary>
/// The presets as read from presets.json.
/// </summary>
[System.Serializable]
public class PresetGroupClass
{
    public string presetGroupName;
    /// <summary>
    /// loadPresetJSON keeps the first preset whose name matches, so a later preset with the same
    /// name is never picked.
    /// </summary>
    public List<PresetClass> presets;
}

[System.Serializable]
public class PresetClass
{
    public string name;
    public PresetVarsClass vars;
    public List<PresetWaveClass> waves;
    public List<PresetObjectClass> objectsList;
}

[System.Serializable]
public class PresetVarsClass
{
    public List<PresetFloatClass> f;
}

[System.Serializable]
public class PresetFloatClass
{
    public string label;
    public float value;
}

[System.Serializable]
public class PresetWaveClass
{
    public List<PresetObjectClass> waveObjects;
}

[System.Serializable]
public class PresetObjectClass
{
    public string name;
}
