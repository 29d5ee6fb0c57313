/*
 * Acts as one button of a MessagePopup. Its parent and index are set by Initialize before use. A
 * submit or a pointer click both report that index to the parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupButton : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{
	public Button button;
	public Text text;
	public Image ring;

	private MessagePopup parentPopup;
	private int buttonNumber;

	public void Initialize(MessagePopup popop, int number)
	{
		parentPopup = popop;
		buttonNumber = number;
	}

	public void SetColor(Color normalColor, Color pressedColor)
	{
		ColorBlock colors = ColorBlock.defaultColorBlock;
		colors.normalColor = normalColor;
		// The highlighted and pressed states share one color, and the ring below also takes it.
		colors.highlightedColor = pressedColor;
		colors.pressedColor = pressedColor;
		button.colors = colors;

		ring.color = pressedColor;
	}

	public void SetText(string text)
	{
		this.text.text = text;
	}

	public void OnSubmit(BaseEventData eventData)
	{
		ButtonClicked();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ButtonClicked();
	}

	private void ButtonClicked()
	{
		// Initialize must run first, or parentPopup is still unassigned here.
		parentPopup.ButtonClicked(buttonNumber);
	}

}
