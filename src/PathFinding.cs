using UnityEngine;

/// <summary>
/// Path target of a level; LevelManager only holds a reference to it.
/// </summary>
public class PathFinding : MonoBehaviour
{
}
