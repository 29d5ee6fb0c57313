/*
 * Adds shared click behaviour to a UI toggle. A click can broadcast through the static
 * onClickEvent, which every live ToggleController hears, and can request a tap sound through
 * onPlayClickSoundEvent. When the broadcast asks to switch panels, each instance stores its
 * interactable state and disables its toggle; a later broadcast without that flag, or
 * MenuPanel.OnClosedEvent, restores it. Deselecting shrinks the object to 0.8 scale, applied every
 * LateUpdate while animateMe is set. On Apple TV, selection drives a SelectedAnimation component.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleController : MonoBehaviour, ISelectHandler, IDeselectHandler {

    /// <summary>
    /// These start as empty delegates, so they can be invoked without a null check.
    /// </summary>
    public static Action<SoundType> onPlayClickSoundEvent = delegate {};
    public static Action<bool> onClickEvent = delegate { };

    public bool switchOtherPanel;
    public bool onlySound;
    public bool animateMe;

    public SoundType soundType = SoundType.GUI_Tap;
    public bool tapSound = true;

    Toggle toggle;

    public bool originalInteractable = true;
    SelectedAnimation atvSelectedAnimation;

    Vector3 scale;
    bool doAnimate = false;

    void Awake() {
        toggle = this.gameObject.GetComponent<Toggle>();

        atvSelectedAnimation = GetComponent<SelectedAnimation>();

        // Static events outlive this object, so OnDestroy removes both handlers.
        onClickEvent += OnClicked;
        MenuPanel.OnClosedEvent += OnClosedPanel;

        scale = Vector3.one;
    }

    void OnClicked(bool switchOtherPanel) {
        scale = Vector3.one * 1f;
        if (toggle != null && switchOtherPanel) {
            originalInteractable = toggle.interactable;
            toggle.interactable = false;
        } else if (toggle != null) {
            toggle.interactable = originalInteractable;
        }
    }

    void LateUpdate() {
        if (doAnimate && animateMe) {
            this.transform.localScale = scale;
        }
    }

    void OnClick() {
        doAnimate = false;
        if (animateMe) {
            this.transform.localScale = Vector3.one;
        }
        if (!onlySound) {
            onClickEvent(switchOtherPanel);
        }
        if (tapSound) {
            onPlayClickSoundEvent(soundType);
        }
    }

    void OnClosedPanel() {
        if (toggle != null) {
            toggle.interactable = originalInteractable;
        }
    }

    void OnDestroy() {
        onClickEvent -= OnClicked;
        MenuPanel.OnClosedEvent -= OnClosedPanel;
    }

    #region ISelectHandler/IDeselectHandler implementation

    public void OnSelect(BaseEventData eventData) {
        // On Apple TV the selection highlight comes from SelectedAnimation, which is added if
        // missing; elsewhere the selection is cleared on the next frame.
        if (PlatformChecker.PlatformType == PlatformTypes.Apple_TV) {
            if (atvSelectedAnimation == null) {
                atvSelectedAnimation = gameObject.AddComponent<SelectedAnimation>();
            }
            atvSelectedAnimation.Activated();
        } else {
            StartCoroutine(DeselectButton());
        }
    }

    IEnumerator DeselectButton() {
        yield return null;
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void OnExit() {
        scale = Vector3.one;
        doAnimate = false;
        if (animateMe) {
            this.transform.localScale = scale;
        }
    }

    public void OnDeselect(BaseEventData eventData) {
        scale = Vector3.one * 0.8f;
        doAnimate = true;

        if (PlatformChecker.PlatformType == PlatformTypes.Apple_TV && atvSelectedAnimation != null) {
            atvSelectedAnimation.Deactivated();
        }
    }

    #endregion
}
