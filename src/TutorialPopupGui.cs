/*
 * Pauses the game while a tutorial popup is open. OnOpened spawns the section's animation and
 * shows its localized message. OnWillClose restores normal time. The OK button closes the popup
 * and tells the stored GameGuiController.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class TutorialPopupGui : MenuPanel {

	public const string TutorialSectionData = "tutorialSection";
	public const string CallbackData = "callback";

	public Transform animationSpawner;
	public Text messageText;
	public Image background;
	
	private GameGuiController tutorialController;

	public override void OnOpened(Hashtable data) 
	{
		base.OnOpened(data);
		
		// Time.timeScale 0 stops scaled game time until OnWillClose sets it back to 1.
		Time.timeScale = 0;
		
		// The data table must hold a boxed int under this key; the unboxing cast throws otherwise.
		var tutorialSection = (int)data[TutorialSectionData];

		var animation = Database.Instance.GetTutorialAnim(tutorialSection);
		var animationSpawned = GameObject.Instantiate(animation);
		animationSpawned.transform.SetParent(animationSpawner);
		animationSpawned.transform.localPosition = Vector3.zero;
		animationSpawned.transform.localScale = Vector3.one;

		var popupMessageKey = "Tutorial.Popup.Message." + tutorialSection;
		// On TV, a message key ending in ".TV" is used only when the language data has it;
		// otherwise the plain key is used.
		if (PlatformChecker.PlatformType == PlatformTypes.TV
			&& LanguageManager.Instance.HasKey(popupMessageKey + ".TV")) {
			popupMessageKey = popupMessageKey + ".TV";
		}

		messageText.text = LanguageManager.Instance.GetTextValue(popupMessageKey);
		tutorialController = data[CallbackData] as GameGuiController;
	}

	public override void OnWillClose ()
	{
		base.OnWillClose ();
		Time.timeScale = 1;
	}

	public void ButtonOkPressed()
	{
		// Closes first, so the restored time scale is in effect before the callback runs.
		menuSystem.popupLayer.CloseCurrent();
		tutorialController.PopupClosed();
	}
}
