/*
 * A multi-state button that cycles through numberOfStates states on click or submit. It shows only
 * the graphics of the current state and raises onToggle with the new state index. When made
 * non-interactable, it hides every state graphic, shows the deactivated graphics and ignores
 * input. Initialize sets the state without raising onToggle.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleButton : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{

    [Serializable]
    public class ToggleButtonState
    {
        public GameObject[] graphics;
    }

    public int startState;
    public int numberOfStates;
    public bool autoInitialize = true;
    public ToggleButtonState[] states;
    public ToggleButtonState deactivated;

    private int currentState;
    private bool interactable;
    public Action<int> onToggle = (a) => {};

    void Start()
    {
        if (autoInitialize)
        {
            Initialize(startState);
        }
    }

    public void Initialize(int startState)
    {
        this.startState = startState;
        currentState = startState;
        SetupGraphicsForState(startState);
        interactable = true;
        SetupGraphicForInteractable(true);
    }

    /// <summary>
    /// Re-enabling restores the current state's graphics, which the non-interactable call had
    /// hidden.
    /// </summary>
    public void SetInteractable(bool interactable)
    {
        this.interactable = interactable;
        SetupGraphicForInteractable(interactable);
        if (interactable)
        {
            SetupGraphicsForState(currentState);
        }
    }

    /// <summary>
    /// Wraps to 0 after the last state; with 2 states, 1 goes to 0. Listeners are notified before
    /// the graphics change, so they see the new index first.
    /// </summary>
    void Toggle()
    {
        currentState++;
        if (currentState >= numberOfStates)
        {
            currentState = 0;
        }

        NotifyToggleListeners(currentState);
        SetupGraphicsForState(currentState);
    }

    void NotifyToggleListeners(int currentState)
    {
        onToggle(currentState);
    }


    /// <summary>
    /// Expects states to hold at least numberOfStates entries. A state outside 0 to
    /// numberOfStates-1 hides every state's graphics.
    /// </summary>
    void SetupGraphicsForState(int currentState)
    {
        for (int i = 0; i < numberOfStates; i++)
        {
            for (int j = 0; j < states[i].graphics.Length; j++)
            {
                states[i].graphics[j].SetActive(i == currentState);
            }
        }
    }

    void SetupGraphicForInteractable(bool interactable)
    {
        if (!interactable)
        {
            for (int i = 0; i < numberOfStates; i++)
            {
                for (int j = 0; j < states[i].graphics.Length; j++)
                {
                    states[i].graphics[j].SetActive(false);
                }
            }
        }

        // Deactivated graphics are always switched to the opposite of interactable, both when
        // enabling and when disabling.
        for (int j = 0; j < deactivated.graphics.Length; j++)
        {
            deactivated.graphics[j].SetActive(!interactable);
        }
    }

    #region ISubmitHandler implementation

    public void OnSubmit(BaseEventData eventData)
    {
        if (interactable)
        {
            Toggle();    
        }
    }

    #endregion
    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable)
        {
            Toggle();    
        }
    }

    #endregion
}
