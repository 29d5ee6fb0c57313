/*
 * Shows or hides a group of sub-buttons by driving the animator's "Open" bool and enabling or
 * disabling the listed buttons in step. It tracks the open state so Toggle can choose between Open
 * and Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class Subbuttons : MonoBehaviour
{
    private const string OpenParameter = "Open";

    public Animator animator;
    public Button[] objectsToHide;

    private int openParameterHash;
    private bool opened;

    public bool IsOpened { get { return opened; } }

    private void Awake()
    {
        // Hashed once in Awake so each SetBool call avoids hashing the string; Open and Close rely
        // on Awake having run.
        openParameterHash = Animator.StringToHash(OpenParameter);
    }


    /// <summary>
    /// Clears the state and disables the buttons without touching the animator bool.
    /// </summary>
    public void Reset()
    {
        opened = false;

        SetObjectsActive(false);
    }

    public void Open()
    {
        animator.SetBool(openParameterHash, true);

        opened = true;
        SetObjectsActive(true);

    }

    public void Close()
    {
        animator.SetBool(openParameterHash, false);

        opened = false;
        SetObjectsActive(false);

    }

    public void Toggle()
    {
        if(opened)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    /// <summary>
    /// A null array is skipped. The buttons are disabled, not deactivated.
    /// </summary>
    private void SetObjectsActive(bool active)
    {
        if (objectsToHide != null)
        {
            foreach (var obj in objectsToHide)
            {
                obj.enabled = active;
            }
        }
    }

}
