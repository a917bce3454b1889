/*
 * Loads the game's world, preset and controls data from JSON text and keeps the parsed objects in
 * public fields on one instance that survives scene loads. The JSON comes from bundled TextAssets,
 * from strings passed in by the caller, or from player files in the persistent data folder. The
 * player's save is read and written as XML. LoadGameData must run first: it parses all three
 * blocks and builds controlsDict through UpdateControls, using the keyCodes table filled in Awake.
 * It then names the save file after the first preset's versionNumber and calls LoadPlayerData,
 * which either reads that file or writes a fresh one.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using UnityEngine.EventSystems;
using TMPro;


public class dataManager : MonoBehaviour
{
// ===== Data ===========================================================
    // Persistent Data
    public SaveDataClass activeSave;
    public LevelClass levelObject;
    public PresetGroupClass presetObject;
    public WorldClass worldObject;

    /// <summary>
    /// Key names exactly as read from the controls JSON; UpdateControls turns each into a KeyCode
    /// in controlsDict.
    /// </summary>
    public ControlsClassRaw controlsObjectRaw;
    /// <summary>
    /// Maps action names such as "keyUp" or "keyButton3" to KeyCodes; replaced by a new dictionary
    /// on each UpdateControls call.
    /// </summary>
    public Dictionary<string, KeyCode> controlsDict;

    // Textfile System for loading basic preset data
    public TextAsset levelsJSON;
    /// <summary>
    /// Bundled JSON used when the matching LoadGameData argument is "default"; levelsJSON supplies
    /// the world data.
    /// </summary>
    public TextAsset presetsJSON;
    public TextAsset controlsJSON;

    // Status messages for Preset Loads
    public TextMeshProUGUI textPresetStatus;
    public TextMeshProUGUI textLevelStatus;
    public TextMeshProUGUI textControlsStatus;

    // Private Functional Vars:

    private string playerDataFile;

    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its own GameObject, so
    /// dataManager.Instance refers to one object across scene loads.
    /// </summary>
    public static dataManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }

            // Key names allowed in controls JSON, mapped to Unity KeyCodes; lookups are
            // case-sensitive, and a name not listed here makes UpdateControls throw
            // KeyNotFoundException.
            keyCodes = new Dictionary<string, KeyCode>() {
            { "A", KeyCode.A },
            { "B", KeyCode.B },
            { "C", KeyCode.C },
            { "D", KeyCode.D },
            { "E", KeyCode.E },
            { "F", KeyCode.F },
            { "G", KeyCode.G },
            { "H", KeyCode.H },
            { "I", KeyCode.I },
            { "J", KeyCode.J },
            { "K", KeyCode.K },
            { "L", KeyCode.L },
            { "M", KeyCode.M },
            { "N", KeyCode.N },
            { "O", KeyCode.O },
            { "P", KeyCode.P },
            { "Q", KeyCode.Q },
            { "R", KeyCode.R },
            { "S", KeyCode.S },
            { "T", KeyCode.T },
            { "U", KeyCode.U },
            { "V", KeyCode.V },
            { "W", KeyCode.W },
            { "X", KeyCode.X },
            { "Y", KeyCode.Y },
            { "Z", KeyCode.Z },
            { "0", KeyCode.Alpha0 },
            { "1", KeyCode.Alpha1 },
            { "2", KeyCode.Alpha2 },
            { "3", KeyCode.Alpha3 },
            { "4", KeyCode.Alpha4 },
            { "5", KeyCode.Alpha5 },
            { "6", KeyCode.Alpha6 },
            { "7", KeyCode.Alpha7 },
            { "8", KeyCode.Alpha8 },
            { "9", KeyCode.Alpha9 },
            { "NumPad0", KeyCode.Keypad0 },
            { "NumPad1", KeyCode.Keypad1 },
            { "NumPad2", KeyCode.Keypad2 },
            { "NumPad3", KeyCode.Keypad3 },
            { "NumPad4", KeyCode.Keypad4 },
            { "NumPad5", KeyCode.Keypad5 },
            { "NumPad6", KeyCode.Keypad6 },
            { "NumPad7", KeyCode.Keypad7 },
            { "NumPad8", KeyCode.Keypad8 },
            { "NumPad9", KeyCode.Keypad9 },
            { "Space", KeyCode.Space },
            { "Escape", KeyCode.Escape },
        };
    }



    /// <summary>
    /// Each argument is either the literal "default", which selects the bundled TextAsset, or the
    /// JSON text itself. The presets must be parsed before the save path is built from their
    /// versionNumber.
    /// </summary>
    public void LoadGameData(string controlsText, string worldText, string presetText) {
        string fileContents;
        
        // World Data
        worldObject = new WorldClass();

        if (worldText == "default") {
            fileContents = ReadFromFile(levelsJSON);
        } else {
            fileContents = worldText;
        }

        // strip end-of-line and line comments
        fileContents = stripComments(fileContents);

        // Fields missing from the JSON keep the defaults of the freshly created object.
        JsonUtility.FromJsonOverwrite(fileContents, worldObject);

        Debug.Log(worldObject.areaCodes[0].code);

        // fix point areas
        foreach (PointClass p in worldObject.points) {
            // Takes every digit of the point index except the last two as its area code: 1203
            // gives "12", 305 gives "3", and any index under 100 gives "" because Math.Max keeps
            // the Substring length at 0.
            string area = p.index.ToString().Substring(0, System.Math.Max(0, (p.index.ToString()).Length-2));
            Debug.Log("before " + area + $" length: {area.Length}");

            // Pads a one-character area to two, so "3" becomes "03"; an empty area becomes "0".
            if (area.Length < 2) {
                area = "0" + area;
            }
            Debug.Log("after " + area);
            // Find returns the first area code whose code string equals the padded area, and that
            // area's offset shifts the point's location.
            Vector3 offset = (worldObject.areaCodes.Find(x => x.code == area)).offset;
            Debug.Log($"Point Area: {area} Offset: {offset}");
            p.location += offset;
        }

        // Presets
        presetObject = new PresetGroupClass();

        if (presetText == "default") {
            fileContents = ReadFromFile(presetsJSON);
        } else {
            fileContents = presetText;
        }

        // strip end-of-line and line comments
        fileContents = stripComments(fileContents);

        JsonUtility.FromJsonOverwrite(fileContents, presetObject);

        Debug.Log(presetObject.presets[1].waves[0].waveObjects[0].name);
        Debug.Log(presetObject.presets[1].objectsList[0].name);

        // Controls
        controlsObjectRaw = new ControlsClassRaw();

        if (controlsText == "default") {
            fileContents = ReadFromFile(controlsJSON);
        } else {
            fileContents = controlsText;
        }

        // strip end-of-line and line comments
        fileContents = stripComments(fileContents);

        // Strip whitespace
        fileContents = fileContents.Trim().Replace("\n", "").Replace("\r", "").Replace("\u200B", "");

        // Only the controls text is also stripped of remaining line breaks and zero-width spaces
        // (U+200B) before parsing.
        JsonUtility.FromJsonOverwrite(fileContents, controlsObjectRaw);
        
        UpdateControls();

        Debug.Log("Loaded game data");

        string savepath = Application.persistentDataPath;
        // The save file is named from the ToString form of the first preset's versionNumber, e.g.
        // a value of 2 gives persistentDataPath + "/2.save", so changing that value selects a
        // different save file.
        playerDataFile =  savepath + "/" + (presetObject.presets[0].vars.f.Find(x => x.label == "versionNumber").value).ToString() + ".save";
        LoadPlayerData();
    }

    /// <summary>
    /// type picks which object is replaced ("controls", "world" or "preset"); any other value reads
    /// the file but changes nothing. ".json" is appended unless fileName already contains it.
    /// </summary>
    public void LoadPlayerJSONFile(string type, string fileName) {
        bool debug = true;
        if (debug) {Debug.LogFormat("Loading player JSON file: `{0}`", fileName);}

        string savepath = Application.persistentDataPath;
        string path;
        
        if (fileName.Contains(".json")) {
            path = savepath + "/" + fileName;
        } else {
            path = savepath + "/" + fileName + ".json";
        }

        if (debug) {Debug.LogFormat("path: `{0}`", path);}

        // A missing file only logs a warning and leaves the current data as it was.
        if (File.Exists(path)) {
            string json = File.ReadAllText(path);

            if (type == "controls") {
                controlsObjectRaw = new ControlsClassRaw();
                // The file text is parsed as is, without the comment and whitespace stripping that
                // LoadGameData applies.
                JsonUtility.FromJsonOverwrite(json, controlsObjectRaw);
                UpdateControls();

                if (debug) {Debug.LogFormat("Controls File Loaded... (Move Controls: {0} {1} {2} {3})", controlsObjectRaw.keyUp, controlsObjectRaw.keyLeft, controlsObjectRaw.keyDown, controlsObjectRaw.keyRight);}
                if (fileName.Contains(".json")) {
                    textControlsStatus.text = "CONTROLS DATA: " + fileName;
                } else {
                    textControlsStatus.text = "CONTROLS DATA: " + fileName + ".json";
                }
            }

            if (type == "world") {
                worldObject = new WorldClass();
                // Points loaded here keep their stored locations; the area offset pass in
                // LoadGameData does not run.
                JsonUtility.FromJsonOverwrite(json, worldObject);

                if (debug) {Debug.LogFormat("World File Loaded... (Name: {0}) (#Levels: {1}) (#Points: {2})", worldObject.worldName, worldObject.levels.Count, worldObject.points.Count);}
                if (fileName.Contains(".json")) {
                    textLevelStatus.text = "WORLD DATA: " + fileName;
                } else {
                    textLevelStatus.text = "WORLD DATA: " + fileName + ".json";
                }
            }

            if (type == "preset") {
                presetObject = new PresetGroupClass();
                JsonUtility.FromJsonOverwrite(json, presetObject);

                if (debug) {Debug.LogFormat("Preset File Loaded... (Name: {0}) (#Presets: {1})", presetObject.presetGroupName, presetObject.presets.Count);}
                if (fileName.Contains(".json")) {
                    textPresetStatus.text = "PRESET DATA: " + fileName;
                } else {
                    textPresetStatus.text = "PRESET DATA: " + fileName + ".json";
                }
            }
        } else {
            Debug.LogWarning("The JSON file was NOT found");
        }
    }


    /// <summary>
    /// Reads the XML save at playerDataFile into activeSave and counts one more run each time an
    /// existing file is loaded.
    /// </summary>
    public void LoadPlayerData() {
        Debug.Log("Loading player data:");

        if (File.Exists(playerDataFile)) {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveDataClass));
            FileStream stream = new FileStream(playerDataFile, FileMode.Open);
            activeSave = serializer.Deserialize(stream) as SaveDataClass;
            stream.Close();
            Debug.LogFormat("\tFile found, loaded (version {0})", activeSave.versionNumber);
            activeSave.runCount++;
            activeSave.status = "loaded";
        } else {
            Debug.LogWarning("\tSave file NOT found");
            // The cast truncates the stored value toward zero, e.g. 3.7 becomes 3.
            activeSave.versionNumber = (int)(presetObject.presets[0].vars.f.Find(x => x.label == "versionNumber").value);
            // Without a file, the existing activeSave object is filled in place; status "fresh"
            // versus "loaded" records which branch ran.
            activeSave.runCount = 0;
            activeSave.indexPointCurrent = 1;
            activeSave.status = "fresh";
            // Writes the new save at once, so the next LoadPlayerData takes the loaded branch.
            SavePlayerData();
            Debug.Log("\tNew save file created and loaded.");
        }
    }

    public void SavePlayerData() {
        XmlSerializer serializer = new XmlSerializer(typeof(SaveDataClass));
        FileStream stream = new FileStream(playerDataFile, FileMode.Create);
        serializer.Serialize(stream, activeSave);
        stream.Close();
        Debug.Log("Saved player data");
    }

    private string ReadFromFile(TextAsset textAssetFile) {
        return textAssetFile.text;
    }

    /// <summary>
    /// Splits on any line ending, cuts each line at its first "//", trims it and joins the lines
    /// with nothing between them. For example, the lines "a": 1, // speed and "b": 2 become "a":
    /// 1,"b": 2. A "//" inside a JSON string value is cut as well.
    /// </summary>
    public string stripComments(string input) {
        string output = "";

        foreach (string line in input.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None)) {
            if (line.Contains("//")) {
                string[] splitLine = line.Split(new string[] { "//" }, System.StringSplitOptions.None);
                output += splitLine[0].Trim();
            } else {
                output += line.Trim();
            }
        }

        return output.Trim().Replace("\n", "").Replace("\r", "");
    }

    /// <summary>
    /// Maps each of the eleven action names through keyCodes from the raw name in
    /// controlsObjectRaw, which must already be loaded.
    /// </summary>
    public void UpdateControls() {
        controlsDict = new Dictionary<string, KeyCode>();

        controlsDict["keyUp"] = keyCodes[controlsObjectRaw.keyUp];
        controlsDict["keyDown"] = keyCodes[controlsObjectRaw.keyDown];
        controlsDict["keyLeft"] = keyCodes[controlsObjectRaw.keyLeft];
        controlsDict["keyRight"] = keyCodes[controlsObjectRaw.keyRight];
        controlsDict["keyJump"] = keyCodes[controlsObjectRaw.keyJump];
        controlsDict["keyOptionsMenu"] = keyCodes[controlsObjectRaw.keyOptionsMenu];
        controlsDict["keyEscapeButton"] = keyCodes[controlsObjectRaw.keyEscapeButton];
        controlsDict["keyButton1"] = keyCodes[controlsObjectRaw.keyButton1];
        controlsDict["keyButton2"] = keyCodes[controlsObjectRaw.keyButton2];
        controlsDict["keyButton3"] = keyCodes[controlsObjectRaw.keyButton3];
        controlsDict["keyButton4"] = keyCodes[controlsObjectRaw.keyButton4];
    }

    public Dictionary<string, KeyCode> keyCodes;
}
