/*
 * Controls one map point placed by levelSelectScript. At start it fills its coordinate and index
 * labels and hides them; an active point also swaps in the level material and shows the level's
 * display name. Each frame its base object eases toward baseTarg, which openHole pushes out to z
 * 0.7 and MoveBack returns to zero after 0.7 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class mapPointScript : MonoBehaviour
{
    public int index;
    public PointClass pointInfo;
    public LevelClass levelInfo;
    public Material levelMaterial;
    public Material pointMaterial;
    public TextMeshPro labelLocation;
    public TextMeshPro labelIndex;
    public GameObject blackHole;
    public GameObject baseObject;
    public Vector3 baseTarg;
    public bool pointActive;

    void Start()
    {
        baseTarg = new Vector3(0f, 0f, 0f);
        baseObject.GetComponent<MeshRenderer>().sharedMaterial = pointMaterial;

        labelLocation.text = pointInfo.location.x.ToString() + "," + pointInfo.location.y.ToString() + "," + pointInfo.location.z.ToString();
        labelIndex.text = (pointInfo.index).ToString();
        labelLocation.gameObject.SetActive(false);
        labelIndex.gameObject.SetActive(false);

        if (pointActive)
        {
                // levelSelectScript sets levelInfo only on active points, so it is read only
                // inside this branch.
                labelLocation.text = pointInfo.location.x.ToString() + "," + pointInfo.location.y.ToString() + "," + pointInfo.location.z.ToString() + "\n ind: " + (pointInfo.index).ToString();
                labelIndex.text = (levelInfo.displayName).ToString();
                baseObject.GetComponent<MeshRenderer>().sharedMaterial = levelMaterial;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Closes six times the gap per second, scaled by deltaTime, so at 60 fps the base covers a
        // tenth of the remaining distance each frame.
        baseObject.transform.localPosition += (baseTarg - baseObject.transform.localPosition) * Time.deltaTime * 6f;
    }

    public void openHole()
    {
        baseTarg = new Vector3(0, 0, 0.7f);
        StartCoroutine("MoveBack");
    }

    public IEnumerator MoveBack()
    {
        yield return new WaitForSeconds(0.7f);
        baseTarg = new Vector3(0, 0, 0);
        yield return null;

    }
}
