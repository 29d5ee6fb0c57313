/*
 * Runs the game-scene GUI: it sets the localization language at start, prepares the screen
 * transition, and opens panels in answer to GameController events. Start subscribes only to the
 * initialized and music-select events. Game-end and pack-unlock handlers are attached later, when
 * initialization fires, and a tutorial controller is spawned then for tutorial games. Tutorial
 * popups turn input off when opened, and PopupClosed turns it back on after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class GameGuiController : MonoBehaviour
{
	public TutorialController tutorialControllerPrefab;
	public GameObject backgroundObject;
	public PanelManager gameGuiPanelManager;
	public PanelManager popupPanelManager;
	public MenuPanel ingamePanel;
	public MenuPanel resultsPanel;
	public MenuPanel transitionPopup;
	public MenuPanel musicSelectGui;
	public TutorialPopupGui tutorialPopupGui;
	public PackUnlockedPopup packUnlockedPopup;

    static GameGuiController instance;
	/// <summary>
	/// Returns the instance set in Awake or, if none is cached yet, the first one found in the
	/// scene. ReferenceEquals means a destroyed cached object is not looked up again.
	/// </summary>
	public static GameGuiController Instance
	{
		get
		{
			if(object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<GameGuiController>();
			}
			return instance;
		}
	}

	void Awake()
	{
		// Assigning here lets other objects read Instance in their Start without a scene search,
		// since Awake runs before Start for objects loaded with the scene.
		instance = this;
	}

	void Start()
	{
		// Setting the language first means SaveManager and SmartLocalization are switched before
		// any handler below can run.
		SetupLanguage();

		// UnCover is deferred to OnGameInitialized, so the screen is only uncovered once
		// GameController raises its initialized event.
		ScreenTransition.Instance.PrepareForUncover(0);

		GameController.Instance.onInitialized += OnGameInitialized;
		GameController.Instance.onBeginMusicSelect += OnBeginMusicSelect;
	}

	void OnBeginMusicSelect()
	{
		gameGuiPanelManager.OpenPanel(musicSelectGui, null, 0);
	}

	void OnMusicSelected(MusicType obj)
	{
		gameGuiPanelManager.OpenPanel(ingamePanel, null, 0);
	}

    /// <summary>
    /// Picks a culture code and applies it to both the save data and SmartLocalization. The
    /// supported device culture is used when there is one; otherwise the fallback is "zh-CHS" in
    /// the China branch and "en" elsewhere. Any code containing "zh" is then refined from the
    /// platform's Chinese script type, and an unmatched type keeps the code as it was.
    /// </summary>
    void SetupLanguage()
    {
        Logger.Log("-------- SetupLanguage --------");

        if (ChanceAdManager.Instance.IsChina ())
        {
            var deviceCulture = "zh-CHS";
            if (LanguageManager.Instance.GetDeviceCultureIfSupported() != null)
                deviceCulture = LanguageManager.Instance.GetDeviceCultureIfSupported().languageCode;


            Logger.Log ("Unity system language: " + deviceCulture);
            if (deviceCulture.Contains ("zh")) {
                Logger.Log ("IOS system language: " + LanguageChecker.GetCurrentLanguage ());
                var chlanType = LanguageChecker.GetChineseLanguageType ();
                Logger.Log ("ChineseLanguageType: " + chlanType);
                switch (chlanType) {
                case LanguageChecker.ChineseLanguageType.Traditional:
                    deviceCulture = "zh-CHT";
                    break;
                case LanguageChecker.ChineseLanguageType.Simplified:
                    deviceCulture = "zh-CHS";
                    break;
                }
            }

            Logger.Log("Correct system language: " + deviceCulture);
           
			// The code is mapped by SaveManager.GetLanguageCode first, so SaveManager and
			// SmartLocalization both receive the same mapped value.
			string new_languageCode = SaveManager.Instance.GetLanguageCode (deviceCulture);
			SaveManager.Instance.ChangeLanguage (new_languageCode);
			SmartLocalization.LanguageManager.Instance.ChangeLanguage (new_languageCode);
        }
		else
        {
            // Apart from the unsupported-culture fallback of "en" instead of "zh-CHS", this branch
            // repeats the China branch step for step.
            string deviceCulture = "en";

            if (LanguageManager.Instance.GetDeviceCultureIfSupported() != null)
                deviceCulture = LanguageManager.Instance.GetDeviceCultureIfSupported().languageCode;
         
			Logger.Log ("Unity system language: " + deviceCulture);

            // e.g. a supported culture containing "zh" on a device reporting Traditional becomes
            // "zh-CHT" before being mapped.
            if (deviceCulture.Contains("zh"))
            {
                Logger.Log("IOS system language: " + LanguageChecker.GetCurrentLanguage());
                var chlanType = LanguageChecker.GetChineseLanguageType();
                Logger.Log("ChineseLanguageType: " + chlanType);
                switch(chlanType)
                {
                case LanguageChecker.ChineseLanguageType.Traditional:
                    deviceCulture = "zh-CHT";
                    break;
                case LanguageChecker.ChineseLanguageType.Simplified:
                    deviceCulture = "zh-CHS";
                    break;
                }
            }

            Logger.Log("Correct system language: " + deviceCulture);

            string new_languageCode = SaveManager.Instance.GetLanguageCode(deviceCulture);
            SaveManager.Instance.ChangeLanguage(new_languageCode);
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(new_languageCode);
        }
    }

	/// <summary>
	/// Attaches the game-end and pack-unlock handlers, then uncovers the screen. For tutorial games
	/// it instantiates a TutorialController under this object and starts it at
	/// tutorialData.sectionNumber.
	/// </summary>
	void OnGameInitialized()
	{
		GameController.Instance.onGameEnded += OnGameEnded;
		GameController.Instance.playStatsController.onLevelPackUnlocked += OnLevelPackUnlocked;

		ScreenTransition.Instance.UnCover(0);

		if(GameController.Instance.IsTutorial)
		{
			TutorialController tutorialController = Instantiate(tutorialControllerPrefab);
			tutorialController.transform.SetParent(transform);

			tutorialController.Initialize(GameController.Instance.tutorialData.sectionNumber);
		}
	}

	/// <summary>
	/// packNumber indexes levelPackRequirements from zero, but the localization key is one-based.
	/// E.g. pack 2 reads "Stagepack.3" and levelpackRequirements[2]. Numbers at or past the
	/// levelPacks count open no popup.
	/// </summary>
	void OnLevelPackUnlocked(int packNumber)
	{
		var packs = Database.Instance.levelPacks;
		if (packNumber >= packs.Length) {
			return;
		}

		var hashTable = new Hashtable ();
		int levelpackNum = packNumber + 1;
		string keyName = "Stagepack." + levelpackNum;
		string levelPackName = LanguageManager.Instance.GetTextValue (keyName);
			
		hashTable.Add ("levelPackName", levelPackName);
		int neededStars = ConfigDatabase.Instance.progressConfig.levelpackRequirements [packNumber];
		hashTable.Add ("neededStars", neededStars);

		popupPanelManager.OpenPanel(packUnlockedPopup, hashTable, 0f);
	}

	void OnGameEnded(bool success)
	{
		gameGuiPanelManager.OpenPanel(resultsPanel, null, 0);
	}

	/// <summary>
	/// Input stays off while the popup is open. The popup receives this controller under "callback"
	/// along with the section number, and input comes back through PopupClosed.
	/// </summary>
	public void ShowTutorialPopupGui(int tutorialSection)
	{
		GameController.Instance.inputController.inputEnaled = false;

		var hashTable = new Hashtable();
		hashTable.Add("callback", this);
		hashTable.Add("tutorialSection", tutorialSection);
		popupPanelManager.OpenPanel(tutorialPopupGui, hashTable, 0);
	}

	public void PopupClosed()
	{
		// Input is re-enabled 0.4 seconds after this call, not at once; calls that overlap each
		// start their own timer.
		StartCoroutine(EnableInputAfter(0.4f));
	}

	IEnumerator EnableInputAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		GameController.Instance.inputController.inputEnaled = true;
	}

	/// <summary>
	/// A delay of 0.01 seconds or less applies at once; longer delays run in a coroutine that is
	/// never cancelled. E.g. SetBackground(true, 1) followed by SetBackground(false) hides the
	/// background now and shows it again a second later.
	/// </summary>
	public void SetBackground(bool active, float seconds = 0)
	{
		if(seconds <= 0.01f)
		{
			backgroundObject.SetActive(active);
		}
		else
		{
			StartCoroutine(SetBackgroundCoroutine(active, seconds));
		}
	}

	IEnumerator SetBackgroundCoroutine(bool active, float seconds)
	{
		
		yield return new WaitForSeconds(seconds);
		
		backgroundObject.SetActive(active);
	}

}
