/*
 * Holds the Text that IngameGui.SetTutorialMessage writes into.
 */
using UnityEngine;

using UnityEngine.UI;

public class TutorialMessage : MonoBehaviour
{

    public Text message;
}
