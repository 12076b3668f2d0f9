/*
 * Calls SceneManager.instance.HideLoadingScreen(true), then loads the named scene.
 */
using UnityEngine;



public class SkipScene : MonoBehaviour
{
    public void LoadScene (string sceneName)
    {
        SceneManager.instance.HideLoadingScreen(true);
        Application.LoadLevel (sceneName);
    }
}
