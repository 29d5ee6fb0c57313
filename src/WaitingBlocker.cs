/*
 * Singleton that owns a full-screen blocking popup. Awake builds the popup from the prefab under
 * the canvas and hides it. Show and Hide toggle it and invoke the matching callbacks.
 */
using UnityEngine;
using System;

public class WaitingBlocker : MonoBehaviour
{
    public Canvas canvas;
    public WaitingBlockerPopup waitingBlockerPopupPrefab;
    private WaitingBlockerPopup waitingBlockerPopup;
    /// <summary>
    /// The callbacks start out as empty lambdas, so they can be invoked without a null check.
    /// </summary>
    public Action onWaitingBlockerShow = () => { };
    public Action onWaitingBlockerHide = () => { };

    public bool IsWaiting { get { return waitingBlockerPopup.gameObject.activeInHierarchy; } }
    private static WaitingBlocker instance;
    public static WaitingBlocker Instance
    {
        get
        {
            // ReferenceEquals skips Unity's overloaded null check, so a destroyed instance still
            // counts as set.
            if (object.ReferenceEquals(instance, null))
                instance = FindObjectOfType<WaitingBlocker>();
            return instance;   
        }
    }

    void Awake()
    {
        instance = this;

        waitingBlockerPopup = Instantiate(waitingBlockerPopupPrefab);
        waitingBlockerPopup.transform.SetParent(canvas.transform);
        waitingBlockerPopup.transform.localPosition = Vector3.zero;
        waitingBlockerPopup.transform.localScale = Vector3.one;

        RectTransform rect = waitingBlockerPopup.GetComponent<RectTransform>();
        // Anchors at 0 and 1 with zero sizeDelta stretch the popup to fill the canvas.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;

        waitingBlockerPopup.gameObject.SetActive(false);
    }

    public void ShowWaitingBlocker()
    {
        // The show callback runs before the popup becomes visible. On hide, the callback runs
        // after it is hidden.
        onWaitingBlockerShow();
        // Moving it to last sibling draws it above its sibling UI, so it catches the input.
        waitingBlockerPopup.transform.SetAsLastSibling();
        waitingBlockerPopup.gameObject.SetActive (true);
    }

    public void HideWaitingBlocker() 
    { 
        waitingBlockerPopup.gameObject.SetActive (false);
        onWaitingBlockerHide();
    }
}
