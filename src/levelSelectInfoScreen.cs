/*
 * Drives a floating level info panel on the world map. It eases toward a point in front of the
 * main camera at the player's height, turns to match the camera, and scales its width and depth
 * with the map camera's target field of view. UpdateText fills in the title, description, run
 * count and best time, and hides the player block for levels with no saved progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class levelSelectInfoScreen : MonoBehaviour
{
    public GameObject pivot;
    public float targetDist;

    public float close;
    public float far;

    public GameObject playerObj;
    public TextMeshPro textLevelTitle;
    public TextMeshPro textLevelDescrip;

    // player information
    public TextMeshPro textPersonalBest;
    public TextMeshPro textNumRuns;

    public GameObject playerInfo;

    public cameraWorldMap cameraWorldMap;

    public int index;

    // Start is called before the first frame update
    void Start()
    {
        close = 80f;
        far = 20f;
        targetDist = close;
    }

    public void UpdatePos() {
        // Covers 20% of the remaining distance per frame at 60 fps, scaled by Time.deltaTime * 60
        // so the step stays similar at other frame rates; the target is targetDist units along the
        // camera's forward.
        transform.position += (Camera.main.transform.position + Camera.main.transform.forward * targetDist - transform.position) * 0.2f * Time.deltaTime * 60f;

        transform.position = new Vector3(transform.position.x, playerObj.transform.position.y, transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 angles = transform.eulerAngles;
        // Eases the Euler angles toward the camera's the short way round, also across 0/360.
        angles.y += Mathf.DeltaAngle(angles.y, Camera.main.transform.eulerAngles.y) * 0.2f * Time.deltaTime * 60f;
        angles.z += Mathf.DeltaAngle(angles.z, Camera.main.transform.eulerAngles.z) * 0.2f * Time.deltaTime * 60f;
        transform.eulerAngles = angles;

        // A targetFOV of 35 gives scale 1, and 70 gives 2.
        Vector3 targetScale = new Vector3(cameraWorldMap.targetFOV/35f, 1f, cameraWorldMap.targetFOV/35f);
        transform.localScale += (targetScale - transform.localScale) * 0.2f * Time.deltaTime * 60f;
    }

    public void UpdateText(LevelClass level)
    {
        // Collapses the panel's width and depth to zero so the easing in Update grows it back for
        // the new level.
        transform.localScale = new Vector3(0f, 1f, 0f);

        textLevelTitle.text = level.displayName;
        textLevelDescrip.text = level.description;

        if (dataManager.Instance.activeSave.levelProgress.Exists(x => x.levelid == level.levelid)) {
            playerInfo.SetActive(true);

            SaveDataLevelElement levelData = dataManager.Instance.activeSave.levelProgress.Find(x => x.levelid == level.levelid);
            textNumRuns.text = levelData.numRuns.ToString();
            // F3 shows three decimals, e.g. 12.3456 becomes "12.346".
            textPersonalBest.text = levelData.personalBest.ToString("F3");
        } else {
            playerInfo.SetActive(false);
        }
    }
}
