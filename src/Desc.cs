using UnityEngine;

/// <summary>
/// Base of the act descriptions (CutsceneDesc).
/// </summary>
public class Desc : MonoBehaviour
{
}
