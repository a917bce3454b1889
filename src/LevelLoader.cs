using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a level's scene by name.
/// </summary>
public class LevelLoader : MonoBehaviour
{
    public void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
