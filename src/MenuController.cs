/*
 * Sets up the menu scene. Awake clones a set of service prefabs (databases, input, save, audio,
 * quality, daily events), parents them under this object, and gives the save manager its two
 * databases. Scene-transition data arrives through OnLevelDataSet, which records an initial-start
 * flag, a stage to preselect and a shop flag. Start reads those values, so they only take effect
 * if set before Start runs. Start then chooses the UI language and opens either the shop or the
 * main menu panel, delayed by 1.2 seconds on an initial start. A static instance gives other code
 * access to the controller and its services.
 */
using UnityEngine;

using System;
using System.Collections;

using Umeng;

public class MenuController : MonoBehaviour {

	/// <summary>
	/// Hashtable keys read by OnLevelDataSet; for InitialStartData only the key's presence matters
	/// and its value is never read.
	/// </summary>
	public const string InitialStartData = "initialStart";
	public const string LevelToSelectData = "levelToSelect";

	/// <summary>
	/// Prefabs cloned once in Awake; the live clones are kept in the hidden public fields below.
	/// </summary>
	public Database databasePrefab;
	public SaveDatabase saveDatabasePrefab;
	public ConfigDatabase configDatabasePrefab;
	public AudioEvents audioControllerPrefab;
    public SaveManager saveManagerPrefab;
	public QualityManager qualityManagerPrefab;
	public DailyEventController dailyEventControllerPrefab;
	public InputController inputControllerPrefab;

	public MenuPanel mainMenuPanel;
	public MenuPanel levelSelectPanel;
	public MenuPanel shopPanel;

	private MenuSystem menuSystem;
	/// <summary>
	/// These stay null until Awake has run, so other components should read them no earlier than
	/// their own Start.
	/// </summary>
	[HideInInspector] public Database database;
	[HideInInspector] public SaveDatabase saveDatabase;
	[HideInInspector] public ConfigDatabase configDatabase;
	[HideInInspector] public AudioEvents audioController;
    [HideInInspector] public SaveManager saveManager;
	[HideInInspector] public QualityManager qualityManager;
	[HideInInspector] public DailyEventController dailyEventController;
	[HideInInspector] public InputController inputController;

	/// <summary>
	/// Set by OnLevelDataSet and consumed by Start and ShowMenuScreen; all default to false or null
	/// when no data arrives.
	/// </summary>
	private bool initialStart;
	private StageData levelToSelect;

    private bool shop;

	// singleton
	private static MenuController instance;
	
	public MenuSystem MenuSystem
	{
		get { return menuSystem; }
	}

	public void UmengEvent (string eventId)
	{
		Debug.Log("UmengEvent");
		Umeng.Analytics.Event(eventId);
	}

	/// <summary>
	/// A missing instance is looked up once by scene search and then cached; ReferenceEquals tests
	/// for a true null reference rather than Unity's overloaded equality.
	/// </summary>
	public static MenuController Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null)) {
				instance = FindObjectOfType<MenuController>();
			}
			return instance;
		}
	}

	void Awake ()
	{
		// Assigned before anything else so any Instance lookup during the instantiations below
		// returns this object without a scene search.
		instance = this;

		// MenuSystem is searched for, not instantiated, so one must already exist in the scene.
		menuSystem = FindObjectOfType<MenuSystem>();

		// Parenting each clone under this transform means the clones are destroyed together with
		// this GameObject.
		database = Instantiate(databasePrefab);
		database.transform.parent = transform;

		inputController = Instantiate(inputControllerPrefab);
		inputController.transform.parent = transform;

		saveDatabase = Instantiate(saveDatabasePrefab);
		saveDatabase.transform.parent = transform;

		configDatabase = Instantiate(configDatabasePrefab);
		configDatabase.transform.parent = transform;

		saveManager = Instantiate(saveManagerPrefab);
		saveManager.transform.parent = transform;

		audioController = Instantiate(audioControllerPrefab);
		audioController.transform.parent = transform;

		audioController.gameObject.name = "Menu_AudioController";

		qualityManager = Instantiate(qualityManagerPrefab);
		qualityManager.transform.parent = transform;

		dailyEventController = Instantiate(dailyEventControllerPrefab);
		dailyEventController.transform.parent = transform;

		// Called last because it needs both saveDatabase and configDatabase, which are only cloned
		// above.
		saveManager.Init(saveDatabase, configDatabase);

	}

	/// <summary>
	/// A null table leaves every flag at its default, and each key is checked on its own. A
	/// LevelToSelectData value that is not a StageData becomes null through the as-cast. The
	/// "IsShop" value must be a boxed bool, because the direct cast throws otherwise.
	/// </summary>
	public void OnLevelDataSet(System.Collections.Hashtable data)
	{

		if(data != null && data.ContainsKey(InitialStartData)) {
			initialStart = true;
		}

		if(data != null && data.ContainsKey(LevelToSelectData)) {
			levelToSelect = data[LevelToSelectData] as StageData;
		}

        if(data != null && data.ContainsKey("IsShop")) {
            shop = (bool)data["IsShop"];
        }
	}

	void Start ()
	{
		// Runs first so that the panel opened next already uses the chosen language.
		SetupLanguage ();

		if (initialStart) {
			StartCoroutine(ShowMenuScreenAfter(1.2f));
		} else {
			// This branch only runs when initialStart is false, so the argument here is always 0.
			ScreenTransition.Instance.UnCover(initialStart ? 1 : 0);
			ShowMenuScreen();
        }
	}

	/// <summary>
	/// The callback is stored statically, so it is built on the first call and reused on every
	/// later call.
	/// </summary>
	private static Action<string> po;

	/// <summary>
	/// Passes the callback to VersionTester. A null version does nothing. Any non-empty version
	/// marks the receipt as checked. A version equal to one of the listed strings also sets the
	/// remove-ads bonus. An empty string matches neither rule.
	/// </summary>
	void PaidToFreeTransition() {
		Logger.Log("----- Begin Paid to Free transition now! -----");

		if(po == null) {
			po = (string version) => {
                Logger.Log("PurchaseTimeApplicationVersion: " + version);
                if(version == null)
					return;

				if(!version.Equals(""))
                    SaveManager.Instance.SetReceiptChecked(true);

				string[] versionsToCheck = new string[] { "1.0", "1.0.5", "1.0.6", "1.1", "1.2", "1.3", "1.4", "1.4.2" };

				for(int i = 0; i < versionsToCheck.Length; ++i) {
					if(version.Equals(versionsToCheck[i])) {
                        Logger.Log("This version vas purchased: " + version);
                        SaveManager.Instance.SetBonusRemoveAdsGiven(true);
					}
				}
				
			};
		}

		VersionTester.GetPurchaseTimeApplicationVersion(po);
	}

	/// <summary>
	/// Started only from the initialStart branch of Start, so UnCover always receives 1 here.
	/// </summary>
	private IEnumerator ShowMenuScreenAfter(float seconds) {
		yield return new WaitForSeconds(seconds);
		ScreenTransition.Instance.UnCover (initialStart ? 1 : 0);
		ShowMenuScreen ();
	}

	/// <summary>
	/// If a stage was preselected, it is passed on under LevelToSelectData to whichever panel
	/// opens. Without one, the shop gets an empty Hashtable while the main menu gets null.
	/// </summary>
	private void ShowMenuScreen ()
	{
		StartCoroutine (InitializeMenuAudio ());

		if (levelToSelect != null) {
			System.Collections.Hashtable data = new System.Collections.Hashtable ();
			data.Add (MenuController.LevelToSelectData, levelToSelect);
            if(shop)
                menuSystem.guiLayer.OpenPanel(shopPanel, data, 0);
            else
			    menuSystem.guiLayer.OpenPanel (mainMenuPanel, data, 0);
		} else {
            System.Collections.Hashtable data = new System.Collections.Hashtable ();
            if(shop)
                menuSystem.guiLayer.OpenPanel(shopPanel, data, 0);
            else
                menuSystem.guiLayer.OpenPanel (mainMenuPanel, null, 0);
		}
	}

	/// <summary>
	/// Both branches run the same steps and differ only in the fallback code: "zh-CHS" when IsChina
	/// is true, otherwise "en". A supported device culture replaces the fallback. The code is then
	/// passed to SaveManager.GetLanguageCode, and the returned code is applied to both SaveManager
	/// and SmartLocalization.
	/// </summary>
	private void SetupLanguage() {
        Logger.Log("-------- SetupLanguage --------");
        if(ChanceAdManager.Instance.IsChina()) {
			string systemLanguageCode = "zh-CHS";
            if(SmartLocalization.LanguageManager.Instance.GetDeviceCultureIfSupported() != null)
                systemLanguageCode = SmartLocalization.LanguageManager.Instance.GetDeviceCultureIfSupported().languageCode;

            Logger.Log("Unity system language: " + systemLanguageCode);

            LanguageChecker.ChineseLanguageType chineseType;
            // A case-sensitive substring test, so any code containing "zh" goes through
            // LanguageChecker. For example, a culture code "zh-CHS" becomes "zh-CHT" when the
            // checker reports Traditional; any other checker result keeps the code unchanged.
            if(systemLanguageCode.Contains("zh")) {
                Logger.Log("IOS system language: " + LanguageChecker.GetCurrentLanguage());
                chineseType = LanguageChecker.GetChineseLanguageType();
                Logger.Log("ChineseLanguageType: " + chineseType);
                switch(chineseType) {
                    case LanguageChecker.ChineseLanguageType.Traditional:
                        systemLanguageCode = "zh-CHT";
                        break;
                    case LanguageChecker.ChineseLanguageType.Simplified:
                        systemLanguageCode = "zh-CHS";
                        break;
                    default:
                        break;
                }
            }

            Logger.Log("Correct system language: " + systemLanguageCode);

            string newLanguageCode = SaveManager.Instance.GetLanguageCode(systemLanguageCode);
			SaveManager.Instance.ChangeLanguage(newLanguageCode);
			SmartLocalization.LanguageManager.Instance.ChangeLanguage(newLanguageCode);
		} else {
			string systemLanguageCode = "en";
            if(SmartLocalization.LanguageManager.Instance.GetDeviceCultureIfSupported() != null)
                systemLanguageCode = SmartLocalization.LanguageManager.Instance.GetDeviceCultureIfSupported().languageCode;

            Logger.Log("Unity system language: " + systemLanguageCode);

            LanguageChecker.ChineseLanguageType chineseType;
            if(systemLanguageCode.Contains("zh")) {
                Logger.Log("IOS system language: " + LanguageChecker.GetCurrentLanguage());
                chineseType = LanguageChecker.GetChineseLanguageType();
                Logger.Log("ChineseLanguageType: " + chineseType);
                switch(chineseType) {
                    case LanguageChecker.ChineseLanguageType.Traditional:
                        systemLanguageCode = "zh-CHT";
                        break;
                    case LanguageChecker.ChineseLanguageType.Simplified:
                        systemLanguageCode = "zh-CHS";
                        break;
                    default:
                        break;
                }
            }

            Logger.Log("Correct system language: " + systemLanguageCode);

            string newLanguageCode = SaveManager.Instance.GetLanguageCode(systemLanguageCode);
			SaveManager.Instance.ChangeLanguage(newLanguageCode);
			SmartLocalization.LanguageManager.Instance.ChangeLanguage(newLanguageCode);
		}
	}

	/// <summary>
	/// Waits three frames before initializing the menu audio, so it runs after the panel was opened
	/// in the same ShowMenuScreen call.
	/// </summary>
	private IEnumerator InitializeMenuAudio() {
		for(int i=0; i<3; ++i) yield return null;
		audioController.InitializeMenuAudio();
	}
}
