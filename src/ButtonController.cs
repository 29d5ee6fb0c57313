/*
 * Adds sound, panel-switch locking and a scale effect to a UI Button. Clicks are broadcast through
 * static events, so every live ButtonController reacts to any click. A click with switchOtherPanel
 * set makes all buttons save and drop their interactable state. A non-switching click or a closed
 * MenuPanel restores it. Selection on TV starts a SelectedAnimation; elsewhere the selection is
 * cleared on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System;

public class ButtonController : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	/// <summary>
	/// Static actions start with empty handlers, so invoking them never needs a null check.
	/// </summary>
	public static Action<SoundType> onPlayClickSoundEvent = (st) => {};
	public SoundType soundType = SoundType.GUI_Tap;
	public bool tapSound = true;
	
	public static Action<bool /* switchOtherPanel */> onClickEvent = (swo) => {};
	public bool switchOtherPanel;
	public bool onlySound;

	public bool animateMe;
	
	public bool originalInteractable = true;
	
	private Button button;
	private SelectedAnimation atvSelectedAnimation;
	
	private Vector3 scale;
	private bool doAnimate;
	
	void Awake ()
	{
		button = gameObject.GetComponent<Button>();
		
		atvSelectedAnimation = GetComponent<SelectedAnimation>();
		
		if (button != null)
		{
			button.onClick.AddListener (OnClick);
		}
		
		onClickEvent += OnClicked;
		MenuPanel.OnClosedEvent += OnClosedPanel;
		scale = Vector3.one;
	}
	
	void OnClicked (bool switchOtherPanel)
	{
		scale = Vector3.one * 1f;
		
		if (button != null && switchOtherPanel != false)
		{
			originalInteractable = button.interactable;
			button.interactable = false;
		}
		else if (button != null)
		{
			button.interactable = originalInteractable;
		}
	}
	
	/// <summary>
	/// While doAnimate is set, the stored scale is reapplied every frame for buttons with
	/// animateMe. OnDeselect sets it to 0.8, and OnClick or OnExit stop the effect and scale the
	/// button back to 1.
	/// </summary>
	void LateUpdate ()
	{
		if (doAnimate)
		{
			if (animateMe)
			{
				transform.localScale = scale;
			}
		}
	}
	
	void OnClick ()
	{
		doAnimate = false;
		if (animateMe)
			transform.localScale = Vector3.one;
		
		if (!onlySound)
			onClickEvent (switchOtherPanel);
		
		if (tapSound)
			onPlayClickSoundEvent (soundType);
	}
	
	void OnClosedPanel()
	{
		if (button != null)
		{
			button.interactable = originalInteractable;
		}
	}
	
	void OnDestroy()
	{
		// Unsubscribing keeps the static events from calling into destroyed buttons.
		onClickEvent -= OnClicked;
		MenuPanel.OnClosedEvent -= OnClosedPanel;
	}
	
	// EventSystem implementation (keyboard/joystick navigation)
	public void OnSelect(BaseEventData eventData)
	{
		if (PlatformChecker.PlatformType == PlatformTypes.TV)
		{
			if (atvSelectedAnimation == null)
				atvSelectedAnimation = gameObject.AddComponent<SelectedAnimation>();
			
			atvSelectedAnimation.Activated();
		}
		else
		{
			StartCoroutine (DeselectButton());
		}
	}
	
	IEnumerator DeselectButton()
	{
		yield return null;
		EventSystem.current.SetSelectedGameObject(null);
	}
	
	public void OnExit()
	{
		scale = Vector3.one;
		doAnimate = false;
		if (animateMe)
			transform.localScale = scale;
	}
	
	public void OnDeselect(BaseEventData eventData)
	{
		scale = Vector3.one * 0.8f;
		doAnimate = true;
		
		if (PlatformChecker.PlatformType == PlatformTypes.TV && atvSelectedAnimation != null)
		{
			atvSelectedAnimation.Deactivated();
		}
	}
}
