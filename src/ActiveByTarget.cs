/*
 * Deactivates its own game object as soon as the scene starts.
 */
using UnityEngine;

public class ActiveByTarget : MonoBehaviour {
    void Start()
    {
        gameObject.SetActive(false);
    }
}
