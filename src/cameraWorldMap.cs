using UnityEngine;

/// <summary>
/// The world map's camera: its field of view sizes the level panel, and resetAngle turns it back
/// to the angle it started at.
/// </summary>
public class cameraWorldMap : MonoBehaviour
{
    public float targetFOV = 35f;

    private Quaternion startAngle;

    void Awake()
    {
        startAngle = transform.rotation;
    }

    public void resetAngle()
    {
        transform.rotation = startAngle;
    }
}
