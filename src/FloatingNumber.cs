/*
 * Shows a point value in the given colour on a spawned floating-number label.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingNumber : MonoBehaviour
{
	public Text text;

	public void Initialize(int points, Color color)
	{
		text.color = color;
		text.text = points.ToString();
	}
}
