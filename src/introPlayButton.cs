/*
 * Spawns smiley prefab instances at fixed positions on the intro screen: one whenever the pointer
 * enters this object, and ten when ButtonPress is called. The ten are each dropped by a random
 * amount. Start fills the spawn table, so spawning relies on Start having run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class introPlayButton : MonoBehaviour, IPointerEnterHandler
{

    public GameObject smileyPrefab;

    private Vector3[] spawns;

    // Start is called before the first frame update
    void Start()
    {
        spawns = new Vector3[10];

        float y = -2f;
        spawns[0] = new Vector3(0f, y, 0f);
        spawns[1] = new Vector3(60f, y, 0f);
        spawns[2] = new Vector3(-60f, y, 0f);
        spawns[3] = new Vector3(-40f, y, 220f);
        spawns[4] = new Vector3(40f, y, 250f);
        spawns[5] = new Vector3(80f, y, 150f);
        spawns[6] = new Vector3(80f, y, 70f);
        spawns[7] = new Vector3(80f, y, -57f);
        spawns[8] = new Vector3(-50f, y, 290f);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        Debug.Log("hover");
        GameObject smiley = Instantiate(smileyPrefab);
        // Random.Range with int arguments excludes the upper bound, so spawns 0 to 8 are used.
        smiley.transform.position = spawns[Random.Range(0, 9)];
    }

    public void ButtonPress() {
        for (int i=0; i<10; i++) {
                GameObject smiley = Instantiate(smileyPrefab);
                smiley.transform.position = spawns[Random.Range(0, 9)];
                // With int arguments Random.Range gives a whole-number drop from -200 to -1.
                smiley.transform.position += new Vector3(0f, Random.Range(-200, 0), 0f);
        }
    }

    void IsMouseOverHover() {
        Debug.Log("hover");
    }

    // Update is called once per frame
    void Update() {}
}
