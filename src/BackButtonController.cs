/*
 * Maps the platform Back input to a click on this object's Button. A press is ignored while
 * WaitingBlocker is waiting or when the object is inactive. While a popup is open, only
 * controllers whose priority ranks at least Popup respond.
 */
#pragma warning disable

using UnityEngine;

using UnityEngine.UI;

public class BackButtonController : MonoBehaviour, IInputListener
{
	private const float delay = 0.4f;
	
	public BackPriority priority = BackPriority.Normal;
	
	private Button button;
	private MenuPanel panel;
	
	/// <summary>
	/// Static, so the 0.4 s throttle is shared: one Back press fires only the first listener that
	/// passes the checks, and the others within 0.4 s skip it.
	/// </summary>
	static float lastClickTime;

	void Start ()
	{
		InputController.Instance.AddInputListener(this);
			
		button = GetComponent<Button>();
		panel = GetComponentInParent<MenuPanel>();
	}

	public void InputOccured(InputEventType inputType)
	{
		if (WaitingBlocker.Instance.IsWaiting)
			return;
		
		bool popupExists = ExistsPopup();
		
		if (inputType == InputEventType.Back && button != null && gameObject.activeInHierarchy)
		{
			if ((popupExists && priority >= BackPriority.Popup) || !popupExists)
			{
				if (button.interactable && Time.unscaledTime >= lastClickTime + delay)
				{
					lastClickTime = Time.unscaledTime;
					
					if (button.interactable)
						button.onClick.Invoke ();
				}
			}
		}
	}
	
	private bool ExistsPopup()
	{
		if (panel == null)
			return false;
		
		return panel.MenuSystem.popupLayer.CurrentlyOpen != null;
	}
}
