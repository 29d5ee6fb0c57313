using UnityEngine;

/// <summary>
/// A part of the GUI that shows or hides itself by its conditions each time it is checked.
/// </summary>
public abstract class ConditionalObject : MonoBehaviour
{
	public abstract void Check();
}
