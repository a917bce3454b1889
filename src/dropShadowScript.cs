using UnityEngine;

/// <summary>
/// Keeps the shadow under the player at a fixed height and grows it as the player rises.
/// </summary>
public class dropShadowScript : MonoBehaviour
{
    public GameObject plane;
    public GameObject player;

    public float maxSize = 2f;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        float size = 0.55f;
        plane.transform.localScale = new Vector3(size/5f, size/5f, size/5f);
    }

    // Update is called once per frame
    void Update()
    {
        // Height divided by 4, clamped to 0.6 and maxSize, e.g. y = 4 gives 1. The scale applied
        // is a fifth of this, so 0.2.
        float size = Mathf.Clamp(player.transform.position.y/4f,0.6f,maxSize);
        transform.position = new Vector3(player.transform.position.x, 0.6f, player.transform.position.z);
        plane.transform.localScale = new Vector3(size/5f, size/5f, size/5f);
    }
}
