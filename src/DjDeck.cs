/*
 * Shows the chosen track's name on the label, tinted with the given colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DjDeck : MonoBehaviour {

	public Text musicNameText;

	/*********  PU BLIC *********/
	public void SelectMusic(string name, string spriteResource, Color textColor)
	{
		musicNameText.text = name;
		musicNameText.color = textColor;
	}
}
