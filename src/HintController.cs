/*
 * Cycles a set of localized hint lines on one text label. ChangeState finds the config entry for
 * the new state, loads that many lines keyed by state name and index, and shows the first at once.
 * Update then shows the next line every four seconds, wrapping to the start, while switching is
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class HintController : MonoBehaviour {

	public enum State
	{
		None,
		Default,
		SelectOwnedMusic,
		SelectLockedMusic,
		SelectEmptyVoice,
		SelectExistsVoice,
		RecordVoice
	}
	
	public Text hintText;
	State state;
	string[] hints;
	bool switchOn;
	float speed = 4f;
	float timer;
	int index;

	void Update()
	{
		if(timer < Time.time && switchOn)
		{
			timer = Time.time + speed;
			hintText.text = hints[index++];
			if(index >= hints.Length)
				index = 0;
		}
	}

	public void ChangeState(State newState, bool switchOn = true)
	{
		state = newState;
		this.switchOn = switchOn;
		hints = new string[0];
		
		foreach(ConfigDatabase.MusicSelectHint item in ConfigDatabase.Instance.musicSelectHints)
		{
			if(item.state == state)
			{
				hints = new string[item.number];
				for (int i = 0; i < item.number; i++)
				{
					hints[i] = 
						LanguageManager.Instance.GetTextValue("MusicSelect.Voicemaker.Hint." + 
						                                      state.ToString() + "." + i);
				}
				break;
			}
		}

		//only one hint
		if(hints.Length <= 1)
			this.switchOn = false;

		// With no matching entry the label keeps its old text and cycling stays off.
		if(hints.Length < 1)
		{
			Logger.LogError("Hiányzó tipp: " + state.ToString());
			return;
		}

		hintText.text = hints[0];
		timer = Time.time + speed;
		// Hint 0 is already showing, so with three hints Update shows 1, then 2, then 0.
		index = 1;
	}
}
