using UnityEngine;

/// <summary>
/// The marker on a checkpoint tile: it shows inactiveGraphics until the ball reaches it, and
/// activeGraphics after Activate.
/// </summary>
public class Checkpoint : MonoBehaviour
{
	public GameObject inactiveGraphics;
	public GameObject activeGraphics;

	public void Activate()
	{
		inactiveGraphics.SetActive(false);
		activeGraphics.SetActive(true);
	}
}
