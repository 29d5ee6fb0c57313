/*
 * The stage browser: shows one level pack at a time as a grid of level buttons, with the pack's
 * name and arrows to the neighbouring packs. A locked pack shows its lock, which opens the
 * pack-locked popup with the stars it needs. A level button starts the stage: the screen is covered
 * and the game scene loads with the stage's data.
 */
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectGui : MenuPanel
{
	public LevelGrid levelGrid;
	public Text packNameText;
	public GameObject packLock;
	public Button previousPackButton;
	public Button nextPackButton;
	public PackLockedPopup packLockedPopup;
	public AudioSource audioSrc;

	[HideInInspector] public int packWhereSelection;

	private bool loading;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		loading = false;

		StageData levelToSelect = data != null ? data[MenuController.LevelToSelectData] as StageData : null;
		if (levelToSelect != null && levelToSelect.levelPackNumber >= 0)
			packWhereSelection = levelToSelect.levelPackNumber;
		else
			SelectLastUnlocked();

		ShowPack(true);
	}

	public override void OnWillClose()
	{
		base.OnWillClose();
		foreach (LevelButton button in levelGrid.GetComponentsInChildren<LevelButton>())
			button.Disappear();
	}

	public void SelectLastUnlocked()
	{
		packWhereSelection = SaveManager.Instance.GetLastUnlocked().levelPack;
	}

	public void RefreshSelf()
	{
		ShowPack(false);
	}

	public void ButtonNextPack()
	{
		packWhereSelection = Mathf.Min(packWhereSelection + 1, Database.Instance.levelPacks.Length - 1);
		ShowPack(false);
	}

	public void ButtonPreviousPack()
	{
		packWhereSelection = Mathf.Max(packWhereSelection - 1, 0);
		ShowPack(false);
	}

	public void ButtonPackLockPressed()
	{
		Hashtable data = new Hashtable();
		data.Add(PackLockedPopup.starsData, ConfigDatabase.Instance.progressConfig.levelpackRequirements[packWhereSelection]);
		data.Add(PackLockedPopup.collectedStarsData, SaveManager.Instance.GetTotalCollectedStars());
		data.Add(PackLockedPopup.levelPackNumberData, packWhereSelection);
		MenuSystem.popupLayer.OpenPanel(packLockedPopup, data, 0f);
	}

	private void ShowPack(bool waitForAnim)
	{
		int pack = packWhereSelection;
		packNameText.text = LanguageManager.Instance.GetTextValue("Stagepack." + (pack + 1));
		packLock.SetActive(!SaveManager.Instance.IsLevelPackUnlocked(pack));
		previousPackButton.interactable = pack > 0;
		nextPackButton.interactable = pack < Database.Instance.levelPacks.Length - 1;
		levelGrid.ShowLevelPack(this, pack, Database.Instance.levelPacks[pack], waitForAnim);
	}

	/// <summary>
	/// Called by each level button when its scale-in animation ends.
	/// </summary>
	public void SetButtonsInteractable()
	{
		foreach (Button button in levelGrid.GetComponentsInChildren<Button>())
			button.interactable = !loading;
	}

	public void OnLevelButtonClicked(string levelResource, int levelPackNumber, int levelNumber, Transform button)
	{
		if (loading)
			return;
		loading = true;
		SetButtonsInteractable();

		Hashtable data = new Hashtable();
		data.Add("stageData", new StageData(levelResource, levelPackNumber, levelNumber));
		ScreenTransition.Instance.Cover(0);
		StartCoroutine(LoadLevelAfter(data, ScreenTransition.Instance.transitionTime));
	}

	private IEnumerator LoadLevelAfter(Hashtable data, float seconds)
	{
		SceneLoader.LoadLevel((int)Scenes.Ingame, true, data, true);
		yield return new WaitForSeconds(seconds);
		SceneLoader.ActivateLevel();
	}
}
