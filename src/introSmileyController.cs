using UnityEngine;

public class introSmileyController : MonoBehaviour
{

    private float velocity;

    // Start is called before the first frame update
    void Start()
    {
        velocity = 3f;
    }

    // Update is called once per frame
    void Update()
    {
        // Moves upward at velocity units per 1/60 s, which is frame-rate independent.
        transform.position += new Vector3(0f, velocity, 0f) * 60f * Time.deltaTime;

        // Speeds up by 20 per second, so the figure accelerates and never stops.
        velocity += Time.deltaTime * 20f;
    }
}
