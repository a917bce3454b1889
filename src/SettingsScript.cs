using UnityEngine;

/// <summary>
/// Persistent singleton that keeps the preset a level is played with, picked from the presets that
/// dataManager loaded.
/// </summary>
public class SettingsScript : MonoBehaviour
{
    public PresetClass activePreset;

    public static SettingsScript Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Returns 0 when the loaded presets hold presetName and keeps it, 1 when they do not.
    /// </summary>
    public int loadPresetJSON(string fileName, string presetName, int waveIndex, bool debug)
    {
        PresetClass preset = dataManager.Instance.presetObject.presets.Find(x => x.name == presetName);

        if (preset == null) {
            Debug.LogWarning($"Preset `{presetName}` was NOT found");
            return 1;
        }

        activePreset = preset;
        if (debug) {Debug.LogFormat("Preset loaded: `{0}`", presetName);}
        return 0;
    }
}
