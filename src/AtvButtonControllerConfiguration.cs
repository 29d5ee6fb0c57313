/*
 * On TV only, optionally turns off switchOtherPanel on the sibling ButtonController in Awake. Its
 * clicks then broadcast without locking the other buttons.
 */
#pragma warning disable
using UnityEngine;
using UnityEngine.UI;

public class AtvButtonControllerConfiguration : MonoBehaviour
{
	public bool deselectedSwitchOtherPanelInAtv;

	private ButtonController buttonController;
	
	void Awake()
	{
		if (PlatformChecker.PlatformType != PlatformTypes.TV)
			return;

		buttonController = GetComponent<ButtonController>();

		if (deselectedSwitchOtherPanelInAtv && buttonController.switchOtherPanel)
		{
			buttonController.switchOtherPanel = false;
		}
	}
}
