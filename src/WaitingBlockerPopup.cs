/*
 * A menu panel whose open and close overrides only defer to MenuPanel.
 */
using UnityEngine;

public class WaitingBlockerPopup : MenuPanel
{
    public override void OnOpened(System.Collections.Hashtable data)
    {
        base.OnOpened(data);
    }

    public override void OnWillClose()
    {
        base.OnWillClose();
    }
}
