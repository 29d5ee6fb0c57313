/*
 * A menu panel whose CheckPoint action asks the plugin instance to buy "FreeCheckpoints". Its open
 * and close overrides only call the base class.
 */
using UnityEngine;
using System.Collections;

public class MessagePopup_1 : MenuPanel {

	public override void OnOpened(System.Collections.Hashtable data)
	{
		base.OnOpened(data);
	}

	public override void OnWillClose()
	{
		base.OnWillClose();
	}

	public void CheckPoint()
	{
		Plugin_Miririo.Instance.Buy("FreeCheckpoints", true);
	}
}
