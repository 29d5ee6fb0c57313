/*
 * Holds the grace period that InputOccured adds to the initialization time stamp.
 */
using UnityEngine;

public partial class GameController : MonoBehaviour, IInputListener
{
    private float startDelay = 0.1f;
}
