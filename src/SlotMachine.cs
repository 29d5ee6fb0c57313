/*
 * Holds the character slot machine. CharacterSpinner only shows or hides one image, and Machine
 * drives the cabinet visuals: info text, the rolling animation and the result sprite.
 * SlotmachineGui is the panel. OnOpened refreshes the coin labels and lets InitMachine choose the
 * info-text mode. ButtonSpinPressed either opens a coin popup or hides the buttons, deducts the
 * cost and saves a random character before starting Spin. Spin rolls for 3 seconds, shows the
 * result for 3 more, may offer the rate dialog, then restores the buttons and text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class CharacterSpinner : MonoBehaviour
{
	public Image image;

	public void HideAll() {
		// HideAll and StopSpinning both make the image fully transparent white, and StartSpinning
		// makes it opaque.
		image.color = new Color (1, 1, 1, 0);
	}

	public void StartSpinning()
	{
		image.color = new Color (1, 1, 1, 1);
	}

	public void StopSpinning()
	{
		image.color = new Color (1, 1, 1, 0);
	}
}

public class Machine : MonoBehaviour
{
	public Text infoText;
	public Text nameText;
	public Button spinButton;

	public CharacterSpinner spinner;
	public BallSpriteAnimation spawner;
	public ParticleSystem fireworksPrefab;

	/// <summary>
	/// Keeps the running text loop so ClearScreen can stop it. Every Set and Start call goes
	/// through ClearScreen first, so starting a new loop stops the old one.
	/// </summary>
	private IEnumerator changingTextCoroutine;
	private string haveCoins = string.Empty;
	private string dontHaveCoins = string.Empty;

	public void ClearScreen()
	{
		infoText.text = string.Empty;
		nameText.text = string.Empty;
		spinner.HideAll ();
		spawner.Clear ();

		if (changingTextCoroutine != null)
		{
			StopCoroutine (changingTextCoroutine);
		}
	}

	public void SetNotEnoughCoins()
	{
		ClearScreen ();

		haveCoins = LanguageManager.Instance.GetTextValue ("Slotmachine.Text.HaveCoins");
		dontHaveCoins = LanguageManager.Instance.GetTextValue ("Slotmachine.Text.DontHaveCoins");

		// The localized template receives the character cost as its argument.
		infoText.text = string.Format (haveCoins, ConfigDatabase.Instance.slotmachineConfig.characterCost.ToString());
		spinButton.gameObject.SetActive (true);

		changingTextCoroutine = ChangingText ();
		StartCoroutine (changingTextCoroutine);
	}

	public void SetEnoughCoins()
	{
		ClearScreen ();

		// Shows only the cost line, without the alternating text loop.
		haveCoins = LanguageManager.Instance.GetTextValue ("Slotmachine.Text.HaveCoins");

		infoText.text = string.Format (haveCoins, ConfigDatabase.Instance.slotmachineConfig.characterCost.ToString());
		spinButton.gameObject.SetActive (true);
	}

	public void StartSpinning()
	{
		ClearScreen ();
		spinner.StartSpinning ();
		GetComponent<Animation> ().Play ("Slotmachine rolling");
	}

	public void StopSpinning()
	{
		spinner.StopSpinning ();
		GetComponent<Animation> ().Stop ();
		// Animation.Stop leaves the transform wherever the clip had moved it, so position and
		// rotation are reset here.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}

	public void ShowResult(CharacterId character)
	{
		spawner.Clear ();
		spawner.Initialize (Database.Instance.GetBallPrefab(character).spriteResourceName);
		nameText.text = LanguageManager.Instance.GetTextValue ("Character.Name." + character.ToString ());
	}

	/// <summary>
	/// Loops until stopped, alternating every 2.5 s between the cost and the shortfall. Coins are
	/// re-read on each cycle. Example: 30 coins with a cost of 100 shows 70. The loop ends through
	/// ClearScreen's StopCoroutine or when the object is disabled.
	/// </summary>
	private IEnumerator ChangingText()
	{
		while (true)
		{
			infoText.text = string.Format (haveCoins, ConfigDatabase.Instance.slotmachineConfig.characterCost.ToString());
			yield return new WaitForSeconds (2.5f);
			int difference = SaveManager.Instance.GetTotalCollectedCoins() - ConfigDatabase.Instance.slotmachineConfig.characterCost;
			infoText.text = string.Format (dontHaveCoins, Mathf.Abs(difference).ToString());
			yield return new WaitForSeconds(2.5f);
		}
	}
}

public class SlotmachineGui : MenuPanel
{
	public StoreGui storeGui;
	public MenuPanel slotmachineCoinPopup;
	public Transform machineParent;
	public Machine machine;
	public Button menuButton;
	public Button addCoinButton;

	public Text coinsText;
	public Text coinsText2;

	/// <summary>
	/// Set by AddRandomCharacter before Spin starts, and read by Spin after the 3-second roll to
	/// display the result.
	/// </summary>
	private CharacterId winnedCharacter;

	/// <summary>
	/// Static hooks fired when the rolling animation starts and when it stops.
	/// </summary>
	public static System.Action onVendingMachineRolling = delegate {};
	public static System.Action onVendingMachineEnd = delegate {};

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened (data);

		RefreshCoins ();
		InitMachine();
		AnalyticsManager.LogEvent ("SlotmachinePressed", "totalCoins", string.Empty + AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10));
	}

	public override void RefreshCoins ()
	{
		coinsText.text = SaveManager.Instance.GetTotalCollectedCoins ().ToString();
		coinsText2.text = SaveManager.Instance.GetTotalCollectedCoins ().ToString();
	}

	private void InitMachine()
	{
		// A negative difference means coins are short. An exact match counts as enough, matching
		// the >= test in ButtonSpinPressed.
		int difference = SaveManager.Instance.GetTotalCollectedCoins () - ConfigDatabase.Instance.slotmachineConfig.characterCost;

		if (difference < 0)
		{
			machine.SetNotEnoughCoins ();
		}else
		{
			machine.SetEnoughCoins ();
		}
	}

	private void AddRandomCharacter()
	{
		winnedCharacter = GetRandomCharacter();
		Logger.Log ("Winned character: " + winnedCharacter.ToString ());

		// The character is saved as owned and set as used before any animation, so the outcome is
		// stored before the reels start.
		SaveManager.Instance.AddOwnedCharacter (winnedCharacter);
		SaveManager.Instance.SetUsedCharacter (winnedCharacter);

		MenuController.Instance.UmengEvent ("Slotmachine100Coins");
		AnalyticsManager.LogEvent ("CharacterSpinned", "characterId", winnedCharacter.ToString());
	}

	public void ButtonMoreCoinsPressed()
	{
		Hashtable hashtable = new Hashtable(1);
		MenuSystem.guiLayer.OpenPanel(storeGui, hashtable);
	}

	public void ButtonSpinPressed()
	{
		int currentCoins = SaveManager.Instance.GetTotalCollectedCoins ();
		int cost = ConfigDatabase.Instance.slotmachineConfig.characterCost;

		bool enoughCoins = currentCoins >= cost;

		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("haveCoins", enoughCoins ? "true" : "false");
		parameters.Add ("totalCoins", AnalyticsManager.RoundDown(currentCoins, 10).ToString());

		AnalyticsManager.LogEvent ("SpinPressed", parameters);

		if (currentCoins < cost)
		{
			// Example: 70 coins against a cost of 100 passes a shortfall of 30 to the popup.
			int difference = Mathf.Abs(currentCoins - cost);
			Hashtable hashtable = new Hashtable();
			hashtable.Add("difference", difference);

			MenuSystem.popupLayer.OpenPanel(slotmachineCoinPopup, hashtable);
			return;
		}

		// The buttons stay hidden until Spin finishes, so no spin or menu button is shown during
		// the animation.
		HideButtons ();

		SaveManager.Instance.ReduceCoins (cost);
		AddRandomCharacter ();
		RefreshCoins ();
		StartCoroutine (Spin ());

		PluginManager.Instance.Analytics.IncrementEvent (GooglePlayEvents.CharacterSpinned.ToString (), cost);
	}

	private IEnumerator Spin()
	{
        onVendingMachineRolling();
		machine.StartSpinning ();
		yield return new WaitForSeconds (3);
		machine.StopSpinning ();
        onVendingMachineEnd();
        machine.ShowResult (winnedCharacter);
		yield return new WaitForSeconds (3);

		// Offers the rate dialog only when exactly two characters are owned and neither the save
		// data nor the feature config suppresses it.
		if (SaveManager.Instance.GetAllOwnedCharacters ().Count == 2 && !SaveManager.Instance.IsRateItSuppressed () && !ConfigDatabase.Instance.featureConfig.noAdsNoRateNoMoreGames)
		{
			MenuSystem.ShowRateItDialog ();
		}

		// Re-evaluates coins after the deduction, so the info text reflects the new balance.
		InitMachine ();
		ShowButtons ();
	}

	/// <summary>
	/// Builds a pool that excludes Blob and video-ad-only characters. It picks uniformly from the
	/// pool members not yet owned, and falls back to the whole pool only when every member is
	/// owned. Only in that fallback case can a spin repeat a character.
	/// </summary>
	private CharacterId GetRandomCharacter()
	{
		Database.CharacterEntry[] entries = Database.Instance.GetAllCharacters();
		List<CharacterId> allCharacters = new List<CharacterId>();
		List<CharacterId> allNotOwnedCharacters = new List<CharacterId>();

		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i].id == CharacterId.Blob)
			{
				continue;
			}

			CharacterConfig config = Database.Instance.GetBallPrefab(entries [i].id);

			if (config.onlyVideoAd)
			{
				continue;
			}

			allCharacters.Add(entries[i].id);
			allNotOwnedCharacters.Add(entries[i].id);
		}

		List<CharacterId> owned = SaveManager.Instance.GetAllOwnedCharacters();

		// The pool holds each id once, so one Remove per owned id clears it fully. Owned ids
		// outside the pool are ignored.
		foreach (CharacterId c in owned)
		{
			allNotOwnedCharacters.Remove(c);
		}

		if (allNotOwnedCharacters.Count > 0)
		{
			return allNotOwnedCharacters[Random.Range(0, allNotOwnedCharacters.Count)];
		}

		return allCharacters[Random.Range(0, allCharacters.Count)];
	}

	private void HideButtons()
	{
		menuButton.gameObject.SetActive (false);
		machine.spinButton.gameObject.SetActive (false);
		addCoinButton.gameObject.SetActive (false);
	}

	private void ShowButtons()
	{
		menuButton.gameObject.SetActive (true);
		machine.spinButton.gameObject.SetActive (true);
		addCoinButton.gameObject.SetActive (true);
	}

	public void ButtonOfferWall ()
	{
		// The blocker stays up until the connectivity callback returns, and both branches hide it
		// first.
		WaitingBlocker.Instance.ShowWaitingBlocker ();
		InternetChecker.Instance.IsConnected (delegate (bool connected)
		{
			WaitingBlocker.Instance.HideWaitingBlocker ();
			if (connected)
			{
				AdvertManager.Instance.LaunchOfferWall ("coin");
				AnalyticsManager.LogEvent ("OfferWallButtonPressed");
			} else
			{
				MenuSystem.ShowNoConnectionDialog ();
				AnalyticsManager.LogEvent ("NoInternetConnection");
			}
		});
	}
}
