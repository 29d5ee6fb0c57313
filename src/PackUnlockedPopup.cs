/*
 * Announces an unlocked level pack by name. If the open data has a "withoutStars" key, the star
 * objects are hidden. If not, a one-second counter rolls from zero up to the needed star count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PackUnlockedPopup : MenuPanel
{
	public const string NeededStarsData = "neededStars";
	public const string LevelPackNameData = "levelPackName";
	public const string WithoutStarsData = "withoutStars";

	public Text starsText;
	public Text packNameText;

	public GameObject[] hideIfWithoutStars;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		int neededStars = (int)data[NeededStarsData];
		string packName = (string)data[LevelPackNameData];
		packNameText.text = packName;

		if (data.ContainsKey(WithoutStarsData))
		{
			for (int i = 0; i < hideIfWithoutStars.Length; i++)
			{
				hideIfWithoutStars[i].gameObject.SetActive(false);
			}
		}
		else
		{
			StartCoroutine(RollUpStarsCoroutine(neededStars, 1f));
		}
	}

	private IEnumerator RollUpStarsCoroutine(int stars, float seconds)
	{
		// For 20 stars over 1 second, each step waits 0.05s, and 21 updates run from "0/20" to
		// "20/20".
		float delay = seconds/stars;
		for (int i = 0; i <= stars; i++)
		{
			starsText.text = string.Format("{0}/{1}", i, stars);
			yield return new WaitForSeconds(delay);
		}
	}

}
