using UnityEngine;
using ALLETOR;

public class DebugVoiceMakerGui : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		gameObject.SetActive(DebugMode.IsDebug);
	}
}
