/*
 * Sets up and launches a daily challenge from hand-entered values: a seed, tiles ahead, a coin
 * count and three slider weights for easy, medium and hard. Start restores the last used inputs
 * from PlayerPrefs. CalculateValues turns the sliders into shares and shows them. ButtonGo saves
 * the inputs back, packs them into a DailyChallengeData under "dailyChallenge" and loads the
 * Ingame scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeSetupGui : MonoBehaviour {
	public InputField seedInputField;
	public InputField tilesInputField;
	public InputField coinsInputField;
	public Slider easySlider;
	public Slider mediumSlider;
	public Slider hardSlider;
	public Text easyText;
	public Text mediumText;
	public Text hardText;

	/// <summary>
	/// Each slider's share of the slider total, refreshed by CalculateValues and passed on by
	/// ButtonGo.
	/// </summary>
	float easyValue;
	float mediumValue;
	float hardValue;

	// Use this for initialization
	void Start() {
		// read persistent data
		CalculateValues();
		seedInputField.text = PlayerPrefs.GetString("seedInputFieldText", "0");
		tilesInputField.text = PlayerPrefs.GetString("tilesInputFieldText", "1");
		coinsInputField.text = PlayerPrefs.GetString("coinsInputFieldText", "100");
		easySlider.value = PlayerPrefs.GetFloat("easySliderValue", 1);
		mediumSlider.value = PlayerPrefs.GetFloat("mediumSliderValue", 1);
		hardSlider.value = PlayerPrefs.GetFloat("hardSliderValue", 1);
	}

	void CalculateValues()
	{
		// Normalizes the weights so they sum to 1. For example, sliders at 1, 1 and 2 give 0.25,
		// 0.25 and 0.50, shown in fixed-point format.
		float total = easySlider.value + mediumSlider.value + hardSlider.value;
		easyValue = easySlider.value / total;
		mediumValue = mediumSlider.value / total;
		hardValue = hardSlider.value / total;

		easyText.text = easyValue.ToString("F");
		mediumText.text = mediumValue.ToString("F");
		hardText.text = hardValue.ToString("F");
	}

	public void SliderValueChanged() {
		CalculateValues();
	}

	public void ButtonGo() {
		// save persistent data
		PlayerPrefs.SetString("seedInputFieldText", seedInputField.text);
		PlayerPrefs.SetString("tilesInputFieldText", tilesInputField.text);
		PlayerPrefs.SetString("coinsInputFieldText", coinsInputField.text);
		PlayerPrefs.SetFloat("easySliderValue", easySlider.value);
		PlayerPrefs.SetFloat("mediumSliderValue", mediumSlider.value);
		PlayerPrefs.SetFloat("hardSliderValue", hardSlider.value);
		
		System.Collections.Hashtable data = new System.Collections.Hashtable();

		// Text that can't be parsed falls back to the same defaults Start reads from PlayerPrefs:
		// seed 0, 1 tile ahead and 100 coins.
		int seed = int.TryParse(seedInputField.text, out seed) ? seed : 0;
		int tilesAhead = int.TryParse(tilesInputField.text, out tilesAhead) ? tilesAhead : 1;
		int valuableTileCount = int.TryParse(coinsInputField.text, out valuableTileCount) ? valuableTileCount : 100;
		// The difficulty passed here is always Medium; only the weights and counts come from the
		// form.
		DailyChallengeData dailyChallengeData = new DailyChallengeData(seed, easyValue, mediumValue, hardValue, tilesAhead, valuableTileCount, DailyChallengeDifficulty.Medium);
		data["dailyChallenge"] = dailyChallengeData;
		SceneLoader.LoadLevel((int)Scenes.Ingame, true, data, true);
		SceneLoader.ActivateLevel();
			
	}
}
