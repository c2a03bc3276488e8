using UnityEngine;

/// <summary>
/// Mode screen; FreeMoode is true when free ride was chosen instead of the levels.
/// </summary>
public class ModeSelection : MonoBehaviour
{
	public static bool FreeMoode;
}
