/*
 * Forwards a button press to the voice maker controller as this button's action type, taking
 * pointer clicks and, on standalone builds, the Button's onClick too. One static flag is shared by
 * every instance, so after any press all of them ignore input until 0.3 seconds after dispatch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VoicemakerButtonPressed : MonoBehaviour, IPointerClickHandler {

	public VoicemakerController voicemakerController;
	public VoicemakerController.ActionType actionType;

	static bool clicked = false;
	Button button;

	void Awake()
	{
		button = GetComponent<Button> ();

		if (PlatformChecker.PlatformType == PlatformTypes.Standalone)
		{
			button.onClick.AddListener(OnClick);
		}
	}

	IEnumerator Click()
	{
		clicked = true;
		yield return null;

		voicemakerController.ButtonPressed(actionType);
		yield return new WaitForSeconds(0.3f);
		clicked = false;
	}

	void OnClick()
	{
		// Presses are dropped while the flag is set or the button is not interactable.
		if(!clicked && button.interactable)
			StartCoroutine(Click());
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		OnClick();
	}
}
