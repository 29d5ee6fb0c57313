using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One row of the options list. It is shown while the options screen is open, and selecting it
/// scrolls the list to it.
/// </summary>
public class OptionItem : MonoBehaviour, ISelectHandler
{
	private OptionsGui optionsGui;
	private int index;

	public void Initialize(OptionsGui optionsGui, int index)
	{
		this.optionsGui = optionsGui;
		this.index = index;
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnSelect(BaseEventData eventData)
	{
		optionsGui.ItemSelected(index);
	}
}
