/*
 * Activates only the icon at idx, after deactivating every icon in the array.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceMakerChangeButtonIcon : MonoBehaviour {
	
	public Image[] icons;
	
	public void ChangeIcon(int idx)
	{
		for (int i = 0; i < icons.Length; i++) {
			icons[i].gameObject.SetActive(false);
		}
		
		icons[idx].gameObject.SetActive(true);
	}
}
