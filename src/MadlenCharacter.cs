using UnityEngine;

/// <summary>
/// Adds nothing to Character.
/// </summary>
public class MadlenCharacter : Character
{
	
}
