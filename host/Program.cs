// The start: plays the Unity engine's part for src/. It builds each scene the way its scene file
// would (objects, components and inspector links), then runs frames from commands typed one a line.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Main reads the options and then commands; Start and Run can also be called on their own.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        // Each option names a file whose whole text, not its path, is passed on. A missing option
        // gives the word "default". Array.IndexOf gives -1 for an absent name, and the i >= 0 test
        // turns that away.
        string Option(string name) => Array.IndexOf(args, name) is int i && i >= 0 ? File.ReadAllText(args[i + 1]) : "default";

        Start(args.Length > 0 ? args[0] : "intro", Option("--controls"), Option("--world"), Option("--presets"));
        // Reads until standard input ends. If a command throws, for example on an unknown key name
        // or a missing number, only its message is printed and the loop goes on with the next
        // line.
        for (string line; (line = Console.ReadLine()) != null;) {
            try {
                Run(line);
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Creates the persistent dataManager with the bundled data, loads the game data, then the scene.
    /// </summary>
    public static void Start(string scene, string controls = "default", string world = "default", string presets = "default")
    {
        // Engine.LoadScene looks builders up in this dictionary, so they must be in place before
        // the first scene command. A name that is not listed only logs a warning.
        SceneManager.scenes["intro"] = Intro;
        SceneManager.scenes["menu"] = Menu;
        SceneManager.scenes["map"] = Map;

        // Inside Load, the dataManager's Awake waits until this block ends, so it runs with the
        // three text assets already set. Added outside Load, it would wake before they are
        // assigned.
        Engine.Load(() => {
            var data = new GameObject("dataManager").AddComponent<dataManager>();
            data.levelsJSON = Asset("levels");
            data.presetsJSON = Asset("presets");
            data.controlsJSON = Asset("controls");
        });
        dataManager.Instance.LoadGameData(controls, world, presets);
        Run("scene " + scene);
    }

    public static void Run(string line)
    {
        // Repeated spaces make no empty words, so "key  w  3" splits into three. A blank line
        // gives no words, FirstOrDefault gives null, and case null ignores it.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault()) {
            case "key":
                // The key name is matched to a KeyCode regardless of case. "key w 3" holds W
                // through three frames and reports it as pressed down only in the first.
                Engine.Press(Enum.Parse<KeyCode>(words[1], true), words.Length > 2 ? int.Parse(words[2]) : 1);
                break;
            case "frames":
                for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
                break;
            case "hover":
                // Find only looks at objects in play. Outside the intro scene it gives null here
                // and in click, and the call throws, which Main prints.
                Engine.Find<introPlayButton>().OnPointerEnter(new PointerEventData());
                break;
            case "click":
                Engine.Find<introPlayButton>().ButtonPress();
                break;
            case "terminal":
                var terminal = Engine.Find<menuInputTerminalController>();
                // The text is taken from the raw line rather than from words, so spacing inside it
                // stays: "terminal  load  a  b" sets "load  a  b". It reaches the TextMeshProUGUI
                // that Menu linked as the field's text component.
                terminal.GetComponent<TMP_InputField>().text = line.Trim().Substring("terminal".Length).Trim();
                terminal.submitTerminal();
                break;
            case "load":
                dataManager.Instance.LoadPlayerJSONFile(words[1], words[2]);
                break;
            case "scene":
                // The scene's first frame runs before anything can be typed.
                SceneManager.LoadScene(words[1]);
                Engine.Frame();
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                Console.WriteLine("commands: key NAME [N], frames N, hover, click, terminal TEXT, load TYPE FILE, scene NAME, show");
                break;
        }
    }

    // Stands in for the renderer: each active object with what it shows, then the cursor.
    static void Show()
    {
        // Objects come in creation order. Prefabs are out of Engine.objects, and children of an
        // inactive object are skipped.
        foreach (var go in Engine.objects.Where(o => o.activeInHierarchy)) {
            string line = $"{go.name} {go.transform.position} scale {go.transform.localScale}";
            // Prints the text with its line breaks flattened, then the material, then the
            // animation clip, each in brackets only when present. A material prints its name plus
            // any texture offset.
            foreach (var shown in new object[] { go.GetComponent<TMP_Text>()?.text?.Replace("\n", " "), go.GetComponent<Renderer>()?.material, go.GetComponent<Animation>()?.clip }) {
                if (shown != null) line += $" [{shown}]";
            }
            Console.WriteLine(line);
        }
        Console.WriteLine($"cursor {Cursor.lockState} {(Cursor.visible ? "shown" : "hidden")}");
    }

    static TextAsset Asset(string name) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", name + ".json")));

    static GameObject Node(string name, GameObject parent = null, Vector3 at = default)
    {
        var go = new GameObject(name);
        // The parent is set before the local position, so "at" is measured from the parent:
        // markerPosZ at (0, 0, 2) sits 2 units ahead of marker.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = at;
        return go;
    }

    /// <summary>
    /// The smiley leaves play before its controller is added. Scenes are built inside Engine.Load,
    /// so that controller's Awake is queued, but Load only wakes objects still in play. It
    /// therefore never wakes; only the copies made by Instantiate do.
    /// </summary>
    static void Intro()
    {
        var smiley = Engine.Prefab(Node("smiley"));
        smiley.AddComponent<introSmileyController>();
        Node("playButton").AddComponent<introPlayButton>().smileyPrefab = smiley;
    }

    static void Menu()
    {
        var terminal = Node("terminal");
        var field = Node("terminalInputField", terminal);
        terminal.AddComponent<TMP_InputField>().textComponent = field.AddComponent<TextMeshProUGUI>();
        var controller = terminal.AddComponent<menuInputTerminalController>();
        controller.terminalInputField = field;
        controller.MainMenu = Node("mainMenu");
        // These texts live on the persistent dataManager and are pointed at this scene's new
        // objects on each menu load. As children of mainMenu, they drop out of the Show output
        // while it is hidden.
        dataManager.Instance.textControlsStatus = Node("controlsStatus", controller.MainMenu).AddComponent<TextMeshProUGUI>();
        dataManager.Instance.textLevelStatus = Node("worldStatus", controller.MainMenu).AddComponent<TextMeshProUGUI>();
        dataManager.Instance.textPresetStatus = Node("presetStatus", controller.MainMenu).AddComponent<TextMeshProUGUI>();
    }

    static void Map()
    {
        var camera = Node("camera", null, new Vector3(0, 40, -30));
        camera.transform.rotation = Quaternion.Euler(50, 0, 0);
        camera.AddComponent<Camera>();
        var cameraMap = camera.AddComponent<cameraWorldMap>();

        // The map point is a template. After Engine.Prefab takes it out of play, each Instantiate
        // copy has these child links pointed at its own children, while both materials stay shared
        // by every copy.
        var point = Node("mapPoint");
        var pointScript = point.AddComponent<mapPointScript>();
        pointScript.blackHole = Node("blackHole", point);
        pointScript.baseObject = Node("base", point);
        pointScript.baseObject.AddComponent<MeshRenderer>();
        pointScript.labelLocation = Node("labelLocation", point).AddComponent<TextMeshPro>();
        pointScript.labelIndex = Node("labelIndex", point).AddComponent<TextMeshPro>();
        pointScript.pointMaterial = new Material("point");
        pointScript.levelMaterial = new Material("level");
        Engine.Prefab(point);

        var player = Node("player");
        var map = player.AddComponent<levelSelectScript>();
        map.mapPoint = point;
        map.camera = camera;
        map.cube = Node("cube", player);
        map.cube.AddComponent<Animation>();
        map.marker = Node("marker", player);
        map.markerPosZ = Node("markerPosZ", map.marker, new Vector3(0, 0, 2));
        map.markerNegX = Node("markerNegX", map.marker, new Vector3(-2, 0, 0));
        map.markerNegZ = Node("markerNegZ", map.marker, new Vector3(0, 0, -2));
        map.markerPosX = Node("markerPosX", map.marker, new Vector3(2, 0, 0));
        map.containerPoints = Node("points");
        map.levelLoader = Node("levelLoader");
        map.levelLoader.AddComponent<LevelLoader>();

        map.uiWorldMap = Node("uiWorldMap").AddComponent<uiWorldMap>();
        var panel = map.uiWorldMap.levelSelectInfoScreen = Node("levelInfo", map.uiWorldMap.gameObject).AddComponent<levelSelectInfoScreen>();
        panel.playerObj = player;
        panel.cameraWorldMap = cameraMap;
        panel.textLevelTitle = Node("title", panel.gameObject).AddComponent<TextMeshPro>();
        panel.textLevelDescrip = Node("description", panel.gameObject).AddComponent<TextMeshPro>();
        panel.playerInfo = Node("playerInfo", panel.gameObject);
        panel.textPersonalBest = Node("personalBest", panel.playerInfo).AddComponent<TextMeshPro>();
        panel.textNumRuns = Node("numRuns", panel.playerInfo).AddComponent<TextMeshPro>();

        // SettingsScript keeps its object across scenes, so on a later map load this new one finds
        // Instance set and destroys its own object in Awake.
        Node("settings").AddComponent<SettingsScript>();
        Node("eventManager").AddComponent<eventManager>();

        var shadow = Node("dropShadow").AddComponent<dropShadowScript>();
        shadow.player = player;
        shadow.plane = Node("shadowPlane", shadow.gameObject);

        // Places three water tiles at x = -30, 0 and 30, each 20 back along z.
        for (int i = -1; i <= 1; i++) {
            var water = Node("water", null, new Vector3(i * 30, 0, -20));
            water.AddComponent<MeshRenderer>().material = new Material("water");
            water.AddComponent<levelSelectWater>();
        }
    }
}
