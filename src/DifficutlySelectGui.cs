/*
 * Menu panel for picking a daily challenge difficulty. OnOpened shows the player's coin total and
 * each difficulty's coin reward from ConfigDatabase. Each button stores its difficulty, fetches
 * today's DailyChallengeData, closes the panel behind a screen cover and loads the Ingame scene
 * with that data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DifficutlySelectGui : MenuPanel {
	public Text coinsText;
	public Text easyCoins, mediumCoins, hardCoins;

	public override void OnOpened (System.Collections.Hashtable data) {
		base.OnOpened (data);
		RefreshCoins ();
		easyCoins.text = "+" + ConfigDatabase.Instance.dailyCoinsConfig.easyCoins;
		mediumCoins.text = "+" + ConfigDatabase.Instance.dailyCoinsConfig.mediumCoins;
		hardCoins.text = "+" + ConfigDatabase.Instance.dailyCoinsConfig.hardCoins;
		NotEnoughCoinsPopup.isNotEnoughOpen = false;
	}

	public void ButtonEasySelected() {
		BeginDailyChallenge(DailyChallengeDifficulty.Easy);
	}

	public void ButtonMediumSelected() {
		BeginDailyChallenge(DailyChallengeDifficulty.Medium);
	}

	public void ButtonHardSelected() {
		BeginDailyChallenge(DailyChallengeDifficulty.Hard);
	}

	void BeginDailyChallenge(DailyChallengeDifficulty difficulty) {
		// Set currently selected difficulty
		SaveManager.Instance.SetDailyChallengeDifficulty(difficulty);

		// Continue to start with the currently selected difficulty
		DailyChallengeData dailyChallengeData = DailyEventController.Instance.GetDailyChallengeDataForToday();
		// The panel closes through its animator and the screen is covered before loading begins.
		// OnWillClose is called directly, so RiseUp also slides up when one exists.
		Animator.SetBool("Open", false);
		ScreenTransition.Instance.Cover(0);
		
		OnWillClose ();

		StartCoroutine(LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
	}

	public override void OnWillClose () {
		base.OnWillClose ();
		RiseUp riseUp = RiseUp.instance;
		if (riseUp != null)
			riseUp.SlideUp ();
	}

	void RefreshCoins () {
		coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
	}
	
	IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds) {
		System.Collections.Hashtable data = new System.Collections.Hashtable();
		data["dailyChallenge"] = dailyChallengeData;
		// Loading starts at once, but the scene is activated only after the transition time, once
		// the cover has had that long to play.
		SceneLoader.LoadLevel((int)Scenes.Ingame, true, data, true);

		yield return new WaitForSeconds(seconds);

		SceneLoader.ActivateLevel();
	}
}
