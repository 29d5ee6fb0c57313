/*
 * Base behaviour for a menu screen or popup. It finds its MenuSystem, sends button clicks to that
 * system's gui or popup layer, and raises static open and close events that any listener can
 * subscribe to. OnOpened and OnWillClose are virtual hooks that subclasses extend.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuPanel : MonoBehaviour
{
    /// <summary>
    /// Candidates for the default selection, checked in array order.
    /// </summary>
    public GameObject[] initiallySelected;

    /// <summary>
    /// Static and shared by every panel. Both events start as empty lambdas, so invoking them never
    /// needs a null check; the arguments are the three button animation fields below.
    /// </summary>
    public static Action<int, float, bool> OnOpenedEventForSound = (kv, kw, kx) => { };
    public static Action OnClosedEvent = () => { };

    public int buttonAnimatonNumber = 3;
    public float buttonAnimatonDelay = 0.25f;
    public bool buttonAnimationFirst = true;
        
    /// <summary>
    /// Returns the first entry that is active in the hierarchy, so [inactive, active, active]
    /// yields the second. Returns null when the array is null or empty, or when no entry is active.
    /// </summary>
    public GameObject InitiallySelected
    {
        get
        {
            if (initiallySelected == null || initiallySelected.Length == 0)
            {
                return null;
            }

            for(int i=0; i < initiallySelected.Length; i++)
            {
                if(initiallySelected[i].activeInHierarchy == true)
                {
                    return initiallySelected[i];
                }
            }

            return null;
        }
    }

    private Animator animator;

    public Animator Animator
    {
        get
        {
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>();
            }
            return animator;
        }
    }

    protected MenuSystem menuSystem;

    /// <summary>
    /// When no system has been assigned, the getter looks one up from the parent MainMenuGui on
    /// every read and does not store it.
    /// </summary>
    public MenuSystem MenuSystem
    {
        get
        {
            if (menuSystem == null)
            {
                return GetComponentInParent<MainMenuGui>().menuSystem;
            }
            return menuSystem;
        }
        set
        {
            menuSystem = value;
        }
    }

    /// <summary>
    /// Runs only on PC. When the application regains focus with nothing selected, it restores
    /// InitiallySelected, which may itself be null.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (PlatformChecker.PlatformType != PlatformTypes.Pc)
        {
            return;
        }

        if (focus && EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(InitiallySelected);
        }
    }

    public void ButtonOpenScreen(MenuPanel panel)
    {
        menuSystem.guiLayer.OpenPanel(panel, null, 0f);
    }

    public virtual void RefreshCoins()
    {
    }

    public void ButtonCloseCurrentScreen()
    {
        menuSystem.guiLayer.CloseCurrent();
    }

    public void ButtonOpenPopup(MenuPanel panel)
    {
        menuSystem.popupLayer.OpenPanel(panel, null, 0f);
    }

    public void ButtonCloseCurrentPopup()
    {
        menuSystem.popupLayer.CloseCurrent();
    }

    public void ButtonBackToPreviousScreen()
    {
        menuSystem.guiLayer.OpenPreviousPanel();
    }

    /// <summary>
    /// Overrides should call the base method to keep the sound event firing, by default with 3,
    /// 0.25 and true.
    /// </summary>
    public virtual void OnOpened(Hashtable data)
    {
        OnOpenedEventForSound(buttonAnimatonNumber, buttonAnimatonDelay, buttonAnimationFirst);
    }

    public virtual void OnWillClose()
    {
        OnClosedEvent();

    }
}
