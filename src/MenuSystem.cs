/*
 * Keeps keyboard or controller selection in the event system consistent across two panel layers, a
 * main GUI layer and a popup layer, and also offers helpers that open popups. Awake initializes
 * both layers and subscribes to their open and will-close events. Start hooks the waiting
 * blocker's show and hide events, prepares the popup layer and sets up the input module. The
 * waiting blocker, popups and focus loss each save the current selection in their own field. On
 * standalone builds that selection is restored afterwards. The popup helpers pack their arguments
 * into a Hashtable and hand it to the popup layer with the panel to open.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuSystem : MonoBehaviour {

	public MessagePopup messgePopupPrefab;
	public PanelManager guiLayer;
	public PanelManager popupLayer;
	public DailyGetCoins getCoins;
	public WaitAdBlocker loadAdFailed;
	public WaitAdBlocker waitLoadAd;

    GameObject selectedBeforeWaitingBlocker;
    GameObject selectedBeforeFocusLost;
    GameObject selectedBeforePopup;

	void Awake()
	{
		guiLayer.Init(this);
		guiLayer.panelOpened += GuiPanelOpened;
        guiLayer.panelWillClose += GuiPanelWillClose;

		popupLayer.Init(this);
		popupLayer.panelOpened += PopupPanelOpened;
        popupLayer.panelWillClose += PopupPanelWillClose;
	}

	void Start()
	{
		WaitingBlocker.Instance.onWaitingBlockerShow += OnWaitingBlockerShow;
		WaitingBlocker.Instance.onWaitingBlockerHide += OnWaitingBlockerHide;

		popupLayer.InitPopupLayer();

        SetupInputModules();
	}

    /// <summary>
    /// Forces the standalone input module on for standalone platforms and off elsewhere; it is run
    /// again whenever focus returns, so the choice is reapplied.
    /// </summary>
    void SetupInputModules()
    {
        StandaloneInputModule stdInput = EventSystem.current.GetComponent<StandaloneInputModule>();
        if (PlatformChecker.PlatformType == PlatformTypes.Standalone)
        {
            stdInput.forceModuleActive = true;
            stdInput.ActivateModule();
        }
        else
        {
            stdInput.forceModuleActive = false;
            stdInput.DeactivateModule();
        }
    }

    void OnWaitingBlockerShow()
    {
        // The selection is saved for OnWaitingBlockerHide and then cleared, so nothing stays
        // selected while the blocker shows.
        selectedBeforeWaitingBlocker = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Only standalone builds get the selection back; elsewhere it stays empty after the blocker
    /// hides.
    /// </summary>
    void OnWaitingBlockerHide()
    {
        if (PlatformChecker.PlatformType == PlatformTypes.Standalone)
        {
            EventSystem.current.SetSelectedGameObject(selectedBeforeWaitingBlocker);
        }
    }

    void GuiPanelOpened(MenuPanel panel)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.Standalone)
        {
            Logger.Log("panel: " + panel.InitiallySelected);
            EventSystem.current.SetSelectedGameObject(panel.InitiallySelected);
        }
    }

    /// <summary>
    /// Clears the selection on every platform, so no control of the closing panel stays selected.
    /// </summary>
    void GuiPanelWillClose(MenuPanel panel)
    {
        EventSystem.current.SetSelectedGameObject(null);
    }

	void PopupPanelOpened(MenuPanel panel)
    {
        // The selection is saved on every platform but only restored on standalone builds.
        selectedBeforePopup = EventSystem.current.currentSelectedGameObject;

        if (PlatformChecker.PlatformType == PlatformTypes.Standalone)
        {
            EventSystem.current.SetSelectedGameObject(panel.InitiallySelected);
        }
	}

    void PopupPanelWillClose(MenuPanel panel)
    {
        if(PlatformChecker.PlatformType == PlatformTypes.Standalone)
        {
            // Clearing first makes the next call a real change, because the event system ignores a
            // request to select the object that is already selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(selectedBeforePopup);

            // The saved object may not be usable at this moment, so it is checked again 0.8
            // seconds later.
            StartCoroutine(CheckForDisappearedSelection(selectedBeforePopup, 0.8f));
        }
    }

    /// <summary>
    /// Reselects only when nothing is selected or the selected object is inactive in the hierarchy,
    /// so a selection made meanwhile is left alone.
    /// </summary>
    IEnumerator CheckForDisappearedSelection(GameObject shouldSelected, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (EventSystem.current.currentSelectedGameObject == null || !(EventSystem.current.currentSelectedGameObject.activeInHierarchy))
            EventSystem.current.SetSelectedGameObject(shouldSelected);
    }

    /// <summary>
    /// Unity calls this on focus changes. Losing focus saves and clears the selection. Regaining
    /// focus reapplies the input module setup and, on standalone builds, restores the saved
    /// selection.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        Logger.Log("Menusystem OnApplicationFocus: " + focus);
        Logger.Log("CurrentlySelected: " + EventSystem.current.currentSelectedGameObject);

        if (!focus)
        {
            selectedBeforeFocusLost = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(null);
            Logger.Log("Focus Lost, saved selected: " + selectedBeforeFocusLost);
        }
        else 
        {
            SetupInputModules();
            if (PlatformChecker.PlatformType == PlatformTypes.Standalone)
            {
                EventSystem.current.SetSelectedGameObject(selectedBeforeFocusLost);
            }

            Logger.Log("Focus Gained, restore selected: " + selectedBeforeFocusLost);
        }
    }

	/// <summary>
	/// Builds one MessageData from the arguments and opens the popup prefab with it under the key
	/// "messageData". The callback receives the index of the pressed button, as the dialogs below
	/// use it.
	/// </summary>
	public void ShowPopupMessage(MessagePopup.IconType icon, string message,
			int maxButtons, Color[] ButtonColors, string[] buttonTexts, System.Action<int> onButtonPressed)
	{
		Hashtable ht = new Hashtable();

		MessagePopup.MessageData msgData = new MessagePopup.MessageData();
		msgData.icon = icon;
		msgData.message = message;
		msgData.maxButtons = maxButtons;
		msgData.buttonColors = ButtonColors;
		msgData.buttonTexts = buttonTexts;
		msgData.onButtonPressed = onButtonPressed;

		ht["messageData"] = msgData;
		popupLayer.OpenPanel(messgePopupPrefab, ht, 0);
	}

	public void ShowNoConnectionDialog()
	{
		string message = LanguageManager.Instance.GetTextValue("Popup.NoInternet.Message");
		string confirm = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");

		// There is one green OK button, and any press closes the popup.
		ShowPopupMessage(MessagePopup.IconType.Alert, message, 1, new Color[1]{Color.green}, new string[1]{confirm}, 
			(int button) => {
			popupLayer.CloseCurrent();
		});
	}

	public void ShowRateItDialog()
	{
		string message = LanguageManager.Instance.GetTextValue("Popup.Rate.Message");
		string confirm =  LanguageManager.Instance.GetTextValue("Popup.Rate.RateNow");
		string maybe = LanguageManager.Instance.GetTextValue("Popup.Rate.RemindLater");
		string decline = LanguageManager.Instance.GetTextValue("Popup.Rate.DontAsk");

        string link = "https://play.google.com/store/apps/details?id=com.example.musicgame";

		// Button 0 rates now: it suppresses future prompts, closes the popup and opens the link.
		// Button 1 (remind later) clears the suppression. Button 2 (don't ask) sets it. Any other
		// index only closes the popup.
		ShowPopupMessage(MessagePopup.IconType.Message, message, 3, 
		                 new Color[]{Color.green, Color.yellow, Color.red}, 
		                 new string[]{confirm, maybe, decline}, (int index) => {

			switch(index){
			case 0:
				SaveManager.Instance.SetRateItSuppressed(true);
				popupLayer.CloseCurrent();
				Application.OpenURL(link);
				break;
			case 1:
				SaveManager.Instance.SetRateItSuppressed(false);
				popupLayer.CloseCurrent();
				break;

			case 2:
				SaveManager.Instance.SetRateItSuppressed(true);
				popupLayer.CloseCurrent();
				break;

			default:
				popupLayer.CloseCurrent();
				break;

			}
		});
	}

	public void GetCoins(int coinsCollected)
	{
		Hashtable ht = new Hashtable();	
		// The popup receives the collected coin count under the key "Coins".
		ht.Add("Coins", coinsCollected);

		popupLayer.OpenPanel(getCoins, ht, 0);

	}

	public void LoadAdFailed()
	{
		Hashtable ht = new Hashtable();	
		
		// Opens with an empty Hashtable, as does WaitLoadAd.
		popupLayer.OpenPanel(loadAdFailed, ht, 0);
	}

	public void WaitLoadAd()
	{
		Hashtable ht = new Hashtable();	
		
		popupLayer.OpenPanel(waitLoadAd, ht, 0);
	}
}
