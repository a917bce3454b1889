/*
 * Animates a water surface: its base texture scrolls diagonally every frame, and at short random
 * intervals the object's height jumps by a small random amount plus a slow sine swing, clamped
 * between -3 and 6.
 */
using UnityEngine;

public class levelSelectWater : MonoBehaviour
{


    private float jumpDelay, mag, max, min, counter;
    private Renderer rend;
    private float scrollOffset;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
        mag = 0.3f;
        max = 6f;
        min = -3f;

        jumpDelay = Random.Range(0.3f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        scrollOffset += Time.deltaTime;

        rend.material.SetTextureOffset("_BaseMap", new Vector2(scrollOffset, scrollOffset));

        // counter grows 0.6 per second, so the sine term repeats about every 10.5 seconds.
        counter += Time.deltaTime * 0.6f;

        if (jumpDelay <= 0)
        {
            float y = Mathf.Clamp(transform.position.y + Random.Range(-mag, mag) + 0.5f * Mathf.Sin(counter), min, max);

            transform.position = new Vector3(transform.position.x, y, transform.position.z);

            jumpDelay = Random.Range(0.3f, 0.35f);
        }
        else
        {
            jumpDelay -= Time.deltaTime;
        }

    }

}
