/*
 * Tells the player how many coins they lack and offers two ways on. One is the daily challenge,
 * which opens difficulty selection when none is chosen yet and otherwise loads the level. The
 * other is the store. The open data must hold the shortfall as a boxed int under "difference". The
 * EnableBackground key only matters by being present, and it makes both routes turn the game
 * background on before this popup closes. OnWillClose clears the static isNotEnoughOpen flag.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughCoinsPopup : MenuPanel
{
	public const string DifferenceData = "difference";
	public const string NeedsBackground = "EnableBackground";

	public DifficutlySelectGui difficultySelectGui;
	public StoreGui storeGui;

	public Text messageText;
	public Text dailyChallengePercent;

	private bool needsBackground;

	public static bool isNotEnoughOpen;

	public override void OnWillClose()
	{
		isNotEnoughOpen = false;
	}
	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		// The cast to int throws unless the "difference" value is a boxed int.
		messageText.text = string.Format(LanguageManager.Instance.GetTextValue("Slotmachine.Popup.DontHaveCoins.Message"), (int)data[DifferenceData]);

		int percent = SaveManager.Instance.GetDailyChallengePercentage();
		dailyChallengePercent.text = percent.ToString() + "%";

		if (data.ContainsKey(NeedsBackground))
		{
			needsBackground = true;
		}
		else
		{
			needsBackground = false;
		}

		//IL2CPP
		if (PlatformChecker.PlatformType == PlatformTypes.NONE)
		{
			List<Button> buttons = new List<Button>(GetComponentsInChildren<Button>());
			foreach (Button button in buttons)
			{
				button.transition = Selectable.Transition.None;
			}
		}
	}

	public void ButtonDailyChallengePressed()
	{
		AnalyticsManager.LogEvent("DailyChallengePressed", null);
		DailyChallengeData dailyChallengeData = DailyEventController.Instance.GetDailyChallengeDataForToday();

		RiseUp riseUp = RiseUp.instance;
		if(riseUp != null)
		{
			riseUp.SlideDown();
		}

		if (dailyChallengeData.difficulty == DailyChallengeDifficulty.Unselected)
		{
			SelectDailyChallengeDifficulty();
		}
		else
		{
			BeginDailyChallenge(dailyChallengeData);
		}
	}

	private void SelectDailyChallengeDifficulty()
	{
		if (needsBackground)
		{
			GameGuiController.Instance.SetBackground(true, 0.3f);
		}
		// This popup is closed first, and then the difficulty panel opens on the separate gui
		// layer with no delay.
		MenuSystem.popupLayer.CloseCurrent();
		MenuSystem.guiLayer.OpenPanel(difficultySelectGui, null, 0f);
	}

	private void BeginDailyChallenge(DailyChallengeData dailyChallengeData)
	{
		ScreenTransition.Instance.Cover(0);
		// The screen is covered at once, and the level is activated only after the cover's
		// transitionTime has passed.
		StartCoroutine(LoadLevelAfter(dailyChallengeData, ScreenTransition.Instance.transitionTime));
	}

	private IEnumerator LoadLevelAfter(DailyChallengeData dailyChallengeData, float seconds)
	{
		Hashtable data = new Hashtable();
		data["dailyChallenge"] = dailyChallengeData;
		// The level loads first with its data, but activation waits until ScreenTransition's
		// transitionTime is over.
		SceneLoader.LoadLevel((int)Scenes.Ingame, true, data, true);
		yield return new WaitForSeconds(seconds);
		SceneLoader.ActivateLevel();
	}


	public void ButtonStorePressed()
	{
		if (needsBackground)
		{
			GameGuiController.Instance.SetBackground(true, 0.3f);	
		}

		RiseUp riseUp = RiseUp.instance;
		if(riseUp != null)
		{
			riseUp.SlideDown();
		}

		MenuSystem.popupLayer.CloseCurrent();
		// The delay coroutine runs on MenuSystem and not on this panel, which has just been
		// closed.
		MenuSystem.StartCoroutine(StoreOpenLater(0.4f));
	}

	private IEnumerator StoreOpenLater(float delay)
	{
		yield return new WaitForSeconds(delay);
		MenuSystem.guiLayer.OpenPanel(storeGui, null, 0.3f);
	}
}
