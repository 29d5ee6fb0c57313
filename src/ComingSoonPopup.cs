/*
 * Opens as a menu panel, passing its opening data straight to the base MenuPanel handling.
 */
using UnityEngine.UI;
using System.Collections;

public class ComingSoonPopup : MenuPanel
{
    public const string starsData = "stars";
    public const string collectedStarsData = "collectedStars";

    public Text starsText;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
    }
}
