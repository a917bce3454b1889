using UnityEngine;

/// <summary>
/// The world map's UI: shows the level panel for the level under the player and hides it elsewhere.
/// </summary>
public class uiWorldMap : MonoBehaviour
{
    public levelSelectInfoScreen levelSelectInfoScreen;

    // Update is called once per frame
    void Update()
    {
        // The panel follows the camera only while it is shown.
        if (levelSelectInfoScreen.gameObject.activeSelf) {
            levelSelectInfoScreen.UpdatePos();
        }
    }

    public void UpdateText(LevelClass level)
    {
        levelSelectInfoScreen.gameObject.SetActive(true);
        levelSelectInfoScreen.UpdateText(level);
    }

    public void HideLevelInfo()
    {
        levelSelectInfoScreen.gameObject.SetActive(false);
    }
}
