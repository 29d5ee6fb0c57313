using UnityEngine;

/// <summary>
/// Marks a lane's best distance on the tile where it was reached; Level places and removes it.
/// </summary>
public class RecordMarker : MonoBehaviour
{
}
