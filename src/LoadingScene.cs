/*
 * Gives objects an OnLevelDataSet receiver for the level data Hashtable sent by message.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour {
	
	public void OnLevelDataSet (Hashtable levelData)
	{
		
	}
}
