/*
 * Drives the world-map level select. At wake it places a marker object for each point in the
 * loaded world data. Each frame it glides the player toward the selected point and, once there,
 * turns arrow-key input into moves along that point's paths. The camera's yaw decides a quadrant
 * that remaps the four keys. A move updates the level text through uiWorldMap and the direction
 * markers through UpdateMarker. Pressing space on a point with a level loads its preset, and
 * SelectedLevel then plays the hole animation, writes the point and level to the active save and
 * asks the LevelLoader to load the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


public class levelSelectScript : MonoBehaviour {
    public List<Vector3> target;
    public float speed;
    public TextMeshPro textLevelTitle, textLevelDescrip;

    public GameObject mapPoint;
    public GameObject levelLoader;
    public GameObject camera;
    public GameObject cube;
    public GameObject marker;
    public GameObject markerPosX, markerNegX, markerPosZ, markerNegZ;
    public GameObject containerPoints;
    public uiWorldMap uiWorldMap;

    /// <summary>
    /// Soft index of the selected point; it starts from the saved indexPointCurrent and is written
    /// back to the save in SelectedLevel.
    /// </summary>
    private int current;
    public string fileLevelInfo;

    public int[] lookup;

    public List<string> levelNames;
    public List<string> levelDescrip;

    public List<Coord> points;
    public List<LevelClass> levels;

    /// <summary>
    /// Pairs a point's position in the points list (softIndex) with its index from the world data
    /// (hardIndex). Paths and levels refer to hard indices, while current and worldObject.points
    /// are indexed by soft index; these agree because points is built from worldObject.points in
    /// the same order.
    /// </summary>
    public struct Coord
    {
        public int hardIndex; 
        public int softIndex; 
        public Vector3 location;

        public Coord(int softIndex, int hardIndex, Vector3 location)
        {
            this.hardIndex = hardIndex;
            this.softIndex = softIndex;
            this.location = location;
        }

    }
    public bool onLevel;
    public int quadrant;
    /// <summary>
    /// Units per second the player cube moves vertically; zero until openHole sets it to -2.
    /// </summary>
    public float verticalMovement;

    /// <summary>
    /// Set by SelectedLevel and not cleared in this class, so once a level starts opening the map
    /// stops resizing points and stops reading movement input.
    /// </summary>
    private bool openingLevel;

    void Awake()
    {
        // Hides cursor at start of game
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = false;

        // Lifts the player to y 10; Update then eases it to the current point's full location
        // before any input is read.
        transform.position = new Vector3(transform.position.x, 10, transform.position.z);
        speed = 50;
        current = dataManager.Instance.activeSave.indexPointCurrent;

        // The lambda's x is both the list position and the soft index, so points[x] and
        // worldObject.points[x] describe the same point.
        points = Enumerable.Range(0, dataManager.Instance.worldObject.points.Count).Select(x => new Coord(x, dataManager.Instance.worldObject.points[x].index, dataManager.Instance.worldObject.points[x].location)).ToList();
        levels = Enumerable.Range(0, dataManager.Instance.worldObject.levels.Count).Select(x => dataManager.Instance.worldObject.levels[x]).ToList();

        lookup = new int[dataManager.Instance.worldObject.points.Count + 2];
        //ind has to correspond to point index in world.json
        for (int i = 0; i <= points.Count - 1; i++) {
            // Each marker gets its world-data point. A point whose index some level uses as
            // pointIndex is marked active and given that level, which mapPointScript uses for its
            // label and material.
            var instance =  Instantiate(mapPoint);
            instance.transform.position = points[i].location;
            instance.GetComponent<mapPointScript>().pointInfo = dataManager.Instance.worldObject.points[i];
            instance.GetComponent<mapPointScript>().index = dataManager.Instance.worldObject.points[i].index;

            if (levels.Exists(x => x.pointIndex == dataManager.Instance.worldObject.points[i].index))
            {
                instance.GetComponent<mapPointScript>().pointActive = true;
                instance.GetComponent<mapPointScript>().levelInfo = levels.Find(x => x.pointIndex == dataManager.Instance.worldObject.points[i].index);
            }

            instance.transform.parent = containerPoints.transform;
        }

        fileLevelInfo = "/Scripts/data/levels.json";

        // Shows the saved point's level text at start; if that point has no level, the text panel
        // is left untouched.
        LevelClass currentLevel = levels.Find(x => x.pointIndex == points[current].hardIndex);
        if(currentLevel != null)
        {
            uiWorldMap.UpdateText(currentLevel);
        }
    }

    void Update()
    {
        if (!openingLevel)
        {
        // While no level is opening, every frame sets the current point's marker to scale 3.5 and
        // all others to 2, and resets each marker's base to its local origin.
        foreach (Transform child in containerPoints.transform)
        {
            if (child.gameObject.GetComponent<mapPointScript>().index == points[current].hardIndex)
            {
                child.gameObject.GetComponent<mapPointScript>().blackHole.transform.localPosition = new Vector3(0f, -0.1f, 0);
                child.localScale = new Vector3(3.5f, 0.1f, 3.5f);
                child.gameObject.GetComponent<mapPointScript>().baseObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                child.gameObject.GetComponent<mapPointScript>().blackHole.transform.localPosition = new Vector3(0f, -0.1f, 0);
                child.localScale = new Vector3(2f, 0.1f, 2f);
                child.gameObject.GetComponent<mapPointScript>().baseObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            }
        }

        // Escape toggles between a hidden, confined cursor and a visible, free one.
        if (Input.GetKeyDown(dataManager.Instance.controlsDict["keyEscapeButton"]))
        {
            // Hides cursor
            if (Cursor.lockState == CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.Confined;
                Cursor.visible = false;
            }
            // Shows cursor
            else
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        // Once openHole has run, the cube sinks 2 units per second while spinning 400 degrees per
        // second about y (-2 times -200).
        cube.transform.position += new Vector3(0f, verticalMovement, 0f) * Time.deltaTime;
        cube.transform.Rotate(new Vector3(0f, verticalMovement, 0f) * Time.deltaTime * -200f);

        // With rounding at 1, each axis compares whole-number rounding, so the player counts as
        // arrived once every coordinate rounds to the point's. For example, x 3.4 against a point
        // at 3 rounds to 3 on both sides.
        int rounding = 1;
        bool lr = Mathf.Round(this.transform.position.x * rounding) / rounding == Mathf.Round(points[current].location.x);
        bool up = Mathf.Round(this.transform.position.y * rounding) / rounding == Mathf.Round(points[current].location.y);
        bool fb = Mathf.Round(this.transform.position.z * rounding) / rounding == Mathf.Round(points[current].location.z);
        bool keyLeft = Input.GetKey(dataManager.Instance.controlsDict["keyLeft"]);
        bool keyRight = Input.GetKey(dataManager.Instance.controlsDict["keyRight"]);
        bool keyUp = Input.GetKey(dataManager.Instance.controlsDict["keyUp"]);
        bool keyDown = Input.GetKey(dataManager.Instance.controlsDict["keyDown"]);

        // The quadrant comes from the y component of the camera's rotation quaternion, not from an
        // angle. A magnitude below 0.4 gives quadrant 1, above 0.82 gives 4, and values between
        // split into 2 or 3 by sign.
        quadrant = 0;

        if (Mathf.Abs(camera.transform.rotation.y) < 0.4f)
        {
            quadrant = 1;
        }
        else if (Mathf.Abs(camera.transform.rotation.y) > 0.82f)
        {
            quadrant = 4;
        }
        else if (camera.transform.rotation.y > 0)
        {
            quadrant = 2;
        }
        else
        {
            quadrant = 3;
        }

        Debug.Log($"Quadrant: {quadrant}");
        Debug.Log($"Quadrant: {quadrant} Rotation: {camera.transform.rotation.y} {camera.transform.rotation.y * 57.2958f}");

        // Remaps the keys so a press follows the camera view; quadrant 1 keeps them as read.
        // Quadrant 4 reverses both pairs. In quadrant 2 the three swaps leave Right acting as
        // down, Left as up, Up as right and Down as left. In quadrant 3, Right acts as up, Left as
        // down, Up as left and Down as right.
        if (quadrant == 1)
        {
            marker.transform.rotation = transform.rotation;
            marker.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (quadrant == 4)
        {
            (keyUp, keyDown) = swap(keyUp, keyDown);
            (keyLeft, keyRight) = swap(keyLeft, keyRight);

            marker.transform.rotation = transform.rotation;
        }
        else if (quadrant == 2)
        {
            (keyLeft, keyRight) = swap(keyLeft, keyRight);
            (keyDown, keyLeft) = swap(keyDown, keyLeft);
            (keyUp, keyRight) = swap(keyUp, keyRight);

            marker.transform.rotation = transform.rotation;
        }
        else if (quadrant == 3)
        {
            (keyLeft, keyRight) = swap(keyLeft, keyRight);
            (keyUp, keyLeft) = swap(keyUp, keyLeft);
            (keyDown, keyRight) = swap(keyDown, keyRight);

            marker.transform.rotation = transform.rotation;
        }


        // Input is read only once the player has reached the current point and no level is
        // opening; otherwise the else branch keeps moving it there.
        if (lr == true && up == true && fb == true && !openingLevel)
        {
            // Records whether a key found a path, so the camera reset, level text and direction
            // markers update only after an actual step.
            bool moved = false;

            if (keyLeft)
            {
                Debug.Log("left");
                // paths holds the hard indices of neighbouring points, with 0 meaning no path.
                // Slot 1 is left, 3 right, 0 forward and 2 backward, matching the animations
                // played and the markers in UpdateMarker.
                if (dataManager.Instance.worldObject.points[current].paths[1] != 0)
                {
                    Debug.Log("left2");
                    moved = true;
                    // Converts the neighbour's hard index back to a soft index through points.
                    current = points.Find(x => x.hardIndex == dataManager.Instance.worldObject.points[current].paths[1]).softIndex;

                    // This onLevel value is replaced once moved is handled below, where the check
                    // uses the point's hard index.
                    if (levels.Exists(x => x.pointIndex == current))
                    {
                        onLevel = true;
                    }
                    else
                    {
                        onLevel = false;
                    }
                    cube.GetComponent<Animation>().Play("PlayerLeft");
                }
            }
            else if (keyRight)
            {
                Debug.Log("right");
                if (dataManager.Instance.worldObject.points[current].paths[3] != 0)
                {
                    Debug.Log("right2");
                    moved = true;
                    current = points.Find(x => x.hardIndex == dataManager.Instance.worldObject.points[current].paths[3]).softIndex;

                    if (levels.Exists(x => x.pointIndex == current))
                    {
                        onLevel = true;
                    }
                    else
                    {
                        onLevel = false;
                    }
                    cube.GetComponent<Animation>().Play("PlayerRight");
                }
            }
            else if (keyUp)
            {
                if (dataManager.Instance.worldObject.points[current].paths[0] != 0)
                {
                    moved = true;
                    current = points.Find(x => x.hardIndex == dataManager.Instance.worldObject.points[current].paths[0]).softIndex;


                    if (levels.Exists(x => x.pointIndex == current))
                    {
                        onLevel = true;
                    }
                    else
                    {
                        onLevel = false;
                    }
                    cube.GetComponent<Animation>().Play("PlayerForward");
                }
            }
            else if (keyDown)
            {
                if (dataManager.Instance.worldObject.points[current].paths[2] != 0)
                {
                    moved = true;
                    current = points.Find(x => x.hardIndex == dataManager.Instance.worldObject.points[current].paths[2]).softIndex;

                    if (levels.Exists(x => x.pointIndex == current))
                    {
                        onLevel = true;
                    }
                    else
                    {
                        onLevel = false;
                    }
                    cube.GetComponent<Animation>().Play("PlayerBackward");
                }

            }

            if (moved)
            {
                camera.GetComponent<cameraWorldMap>().resetAngle();

                // Shows the new point's level text or hides the panel, and sets onLevel from a
                // level lookup by hard index.
                if (levels.Exists(x => x.pointIndex == points[current].hardIndex))
                {
                    onLevel = true;
                    LevelClass currentLevel = levels.Find(x => x.pointIndex == points[current].hardIndex);
                    uiWorldMap.UpdateText(currentLevel);
                }
                else
                {
                    uiWorldMap.HideLevelInfo();
                    onLevel = false;
                }
                UpdateMarker();
            }

        // Because this check sits inside the arrival branch, space only counts once the player has
        // arrived, and only on a point that has a level. SelectedLevel starts only when
        // loadPresetJSON returns 0 for that level's preset.
        if (Input.GetKeyDown("space") && levels.Exists(x => x.pointIndex == points[current].hardIndex))
        {
            LevelClass currentLevel = levels.Find(x => x.pointIndex == points[current].hardIndex);

            if (SettingsScript.Instance.loadPresetJSON(currentLevel.presetName, currentLevel.presetName, 0, true) == 0)
            {
                StartCoroutine("SelectedLevel");
            }
        }

        } else {
            Debug.Log("moving");
            // Moves a quarter of the remaining gap, scaled by deltaTime times 60. At 60 fps that
            // is a quarter per frame: a gap of 8 closes by 2, then by 1.5, slowing as the player
            // nears the point.
            transform.position += ((points[current].location - transform.position) * 0.25f) * Time.deltaTime * 60f;
        }
    }

    /// <summary>
    /// Sets openingLevel first so Update stops resizing markers and reading input. It then plays
    /// the point's hole animation and waits 0.3 s before the cube starts sinking. After one more
    /// second it saves the point and level ids and loads the next scene.
    /// </summary>
    IEnumerator SelectedLevel()
    {
        openingLevel = true;
        foreach (Transform child in containerPoints.transform)
        {
            if (child.gameObject.GetComponent<mapPointScript>().index == points[current].hardIndex)
            {
                child.gameObject.GetComponent<mapPointScript>().blackHole.transform.localPosition = new Vector3(0f, -0.1f, 0);
                child.localScale = new Vector3(3f, 0.1f, 3f);
                child.gameObject.GetComponent<mapPointScript>().openHole();
                yield return new WaitForSeconds(0.3f);
                openHole();
            }
        }

        yield return new WaitForSeconds(1f);

        // Looks the level up again by the current point's hard index; Update starts this coroutine
        // only when such a level exists.
        LevelClass currentLevel = levels.Find(x => x.pointIndex == points[current].hardIndex);
        dataManager.Instance.activeSave.indexPointCurrent = current;
        dataManager.Instance.activeSave.indexLevelCurrent = currentLevel.levelid;
        dataManager.Instance.SavePlayerData();
        levelLoader.GetComponent<LevelLoader>().LoadLevel("sss");

        yield return null;
    }

    IEnumerator LoadSceneTransition(string scene)
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Turns each direction marker on exactly when the matching paths slot of the current point is
    /// non-zero, so the markers show which keys can move from here.
    /// </summary>
    public void UpdateMarker()
    {
        if (dataManager.Instance.worldObject.points[current].paths[0] != 0)
        {
            markerPosZ.SetActive(true);
        }
        else
        {
            markerPosZ.SetActive(false);
        }

        if (dataManager.Instance.worldObject.points[current].paths[2] != 0)
        {
            markerNegZ.SetActive(true);
        }
        else
        {
            markerNegZ.SetActive(false);
        }

        if (dataManager.Instance.worldObject.points[current].paths[1] != 0)
        {
            markerNegX.SetActive(true);

        }
        else
        {
            markerNegX.SetActive(false);
        }

        if (dataManager.Instance.worldObject.points[current].paths[3] != 0)
        {
            markerPosX.SetActive(true);

        }
        else
        {
            markerPosX.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the two flags in swapped order. Callers deconstruct the tuple back into their
    /// variables, since the bool parameters are copies.
    /// </summary>
    public (bool n1, bool n2) swap(bool bool1, bool bool2)
    {
        bool temp = bool1;
        bool1 = bool2;
        bool2 = temp;
        return (bool1, bool2);
    }

    /// <summary>
    /// Gives verticalMovement a non-zero value, which starts the cube's sinking and spinning in
    /// Update.
    /// </summary>
    public void openHole()
    {
        verticalMovement = -2f;

    }
}
