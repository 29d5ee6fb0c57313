using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Popup telling how many coins the player got, e.g. the doubled daily coins.
/// </summary>
public class DailyGetCoins : MenuPanel
{
	public const string CoinsData = "Coins";

	public Text coinsText;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		coinsText.text = "+" + (int)data[CoinsData];
	}

	public void ButtonOkPressed()
	{
		MenuSystem.popupLayer.CloseCurrent();
	}
}
