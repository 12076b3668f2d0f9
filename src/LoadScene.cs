/*
 * Waits one frame after starting, then loads the scene named by SceneName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadScene : MonoBehaviour 
{
    public string SceneName;
    // Use this for initialization
    IEnumerator Start() 
    {
        yield return null;
        Application.LoadLevel(SceneName);
    }
}
