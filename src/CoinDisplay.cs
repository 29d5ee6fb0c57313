/*
 * Writes given strings into the Text on the same object, which is cached once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CoinDisplay : MonoBehaviour {

	private Text t;

	void Awake () {
		t = GetComponent<Text>();
	}

	public void SetText(string txt) {
		t.text = txt;
	}
}
