/*
 * Shows progress in a Text label as a rounded whole percent, taken either from a tile index over a
 * level length or from a 0–1 fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyProgressPercent : MonoBehaviour
{
	public Text percentageText;

	public void SetProgress(int tileIndex, int levelLenght)
	{
		// The cast to float keeps the division from truncating to zero; e.g. tile 1 of 3 gives
		// 33.33, shown as "33%".
		int progress = Mathf.RoundToInt((float)tileIndex / levelLenght * 100);

		percentageText.text = progress.ToString() + "%";
	}

	public void SetProgress(float progress)
	{
		int prog = Mathf.RoundToInt(progress * 100);

		percentageText.text = prog.ToString() + "%";
	}

	public void SetColor(Color color)
	{
		percentageText.color = color;
	}
}
