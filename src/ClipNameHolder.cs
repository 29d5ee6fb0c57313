using UnityEngine;

/// <summary>
/// Sits on a sound's AudioSource prefab and keeps the base name of its clip file, which the native
/// player loads as "Sound/ClipName.extension".
/// </summary>
public class ClipNameHolder : MonoBehaviour
{
	public string ClipName;
}
