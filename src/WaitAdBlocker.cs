/*
 * A menu panel whose open and close overrides only pass through to MenuPanel.
 */
using System.Collections;

public class WaitAdBlocker : MenuPanel
{
    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
    }

    public override void OnWillClose()
    {
        base.OnWillClose();
    }
}
