/*
 * Shows one menu panel at a time on a single canvas and keeps a history for going back. Init maps
 * each prefab to a panel instance, either instantiated under the canvas or taken by index from
 * listOfPanelsSameOrderAsPrefabs, then opens initiallyOpen. Opening runs as a coroutine: the
 * current panel is closed and its close animation awaited, then the new panel is activated,
 * appended to the history with its data, given OnOpened and animated in through the Animator's
 * Open bool. If InitPopupLayer was called, screen transitions and the waiting blocker also switch
 * the canvas on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class PanelManager : MonoBehaviour
{
    public MenuPanel []screenPrefabs;
    public MenuPanel initiallyOpen;
    public Canvas canvas;

    private const string OpenParameterName = "Open";
    private const string ClosedStateName = "Closed";
    private int openParameterId;

    private MenuPanel currentlyOpen;

    public Action<MenuPanel> panelOpened = (a) => {};
    public Action<MenuPanel> panelWillClose = (a) => {};

    private LinkedList<PanelHistoryItem> panelHistory = new LinkedList<PanelHistoryItem>();

    /// <summary>
    /// OpenPanel looks instances up by prefab, so a prefab missing from screenPrefabs throws
    /// KeyNotFoundException, and a duplicate prefab makes Init throw on Add.
    /// </summary>
    private Dictionary<MenuPanel, MenuPanel> prefabToInstance = new Dictionary<MenuPanel, MenuPanel>();

    /// <summary>
    /// Read only when useOldWayWithInstantiating is false. Entry i must be the instance for
    /// screenPrefabs[i], and the list must be at least as long as screenPrefabs.
    /// </summary>
    public List<MenuPanel> listOfPanelsSameOrderAsPrefabs = new List<MenuPanel>();

    public bool useOldWayWithInstantiating = true;

    public MenuPanel CurrentlyOpen
    {
        get {return currentlyOpen;}
    }

    public void Init(MenuSystem menuSystem) 
    {
        openParameterId = Animator.StringToHash(OpenParameterName);

        for (int i = 0; i < screenPrefabs.Length; i++)
        {
            if (useOldWayWithInstantiating)
            {
                MenuPanel panelInstance = Instantiate<MenuPanel>(screenPrefabs[i], transform.position, transform.rotation);
                panelInstance.transform.SetParent(canvas.transform, false);
                panelInstance.gameObject.SetActive(false);

                prefabToInstance.Add(screenPrefabs[i], panelInstance);

                panelInstance.MenuSystem = menuSystem;
            }
            else
            {
                prefabToInstance.Add(screenPrefabs[i], listOfPanelsSameOrderAsPrefabs[i]);

                listOfPanelsSameOrderAsPrefabs[i].MenuSystem = menuSystem;
            }
        }

        panelHistory = new LinkedList<PanelHistoryItem>();
        if (initiallyOpen != null)
        {
            OpenPanel(initiallyOpen);
        }
    }

    public void InitPopupLayer()
    {
        ScreenTransition.Instance.onBeginTransition += OnBeginScreenTransition;
        ScreenTransition.Instance.onEndTransition += OnEndScreenTransition;

        WaitingBlocker.Instance.onWaitingBlockerShow += OnBeginScreenTransition;
        WaitingBlocker.Instance.onWaitingBlockerHide += OnEndScreenTransition;
    }

    void OnBeginScreenTransition()
    {
        canvas.gameObject.SetActive(true);
    }

    /// <summary>
    /// After a transition or wait, the canvas is hidden again only if no panel is open.
    /// </summary>
    void OnEndScreenTransition()
    {
        if (currentlyOpen == null)
        {
            canvas.gameObject.SetActive(false);
        }
    }

    public void OpenPanel(MenuPanel panelPrefab, Hashtable data = null, float extraDelay = 0)
    {
        MenuPanel panelInstance = prefabToInstance[panelPrefab];
        OpenPanelInstance(panelInstance, data, extraDelay: extraDelay);
    }

    public void OpenPanelInstance(MenuPanel panel, Hashtable data = null, bool useHistory = true, float extraDelay = 0)
    {
        // A request for the panel already in currentlyOpen is ignored.
        if (currentlyOpen != panel)
        {
            StartCoroutine(OpenPanelCoroutine(panel, data, useHistory, extraDelay));
        }
    }

    IEnumerator OpenPanelCoroutine(MenuPanel panel, Hashtable data = null, bool useHistory = true, float extraDelay = 0)
    {
        // The old panel closes completely before the new one shows. The close coroutine hides the
        // canvas, which is switched back on below.
        yield return StartCoroutine(CloseCurrentCoroutine());
        if (extraDelay != 0f)
        {
            yield return new WaitForSeconds(extraDelay);
        }
        // After any extraDelay, three more frames pass before the new panel is activated.
        yield return null;
        yield return null;
        yield return null;

        canvas.gameObject.SetActive(true);

        panel.gameObject.SetActive(true);
        // As the last sibling, this panel draws above the other panels under the canvas.
        panel.transform.SetAsLastSibling();

        currentlyOpen = panel;

        // OpenPreviousPanel passes useHistory false, so going back does not push the panel onto
        // the history again.
        if (useHistory)
        {
            panelHistory.AddLast(new PanelHistoryItem(panel, data));
        }

        panel.OnOpened(data);
        panelOpened(panel);

        ButtonController.onClickEvent(false);

        // Setting Open to true starts the opening animation. WaitForAnimToFinish watches this same
        // parameter and stops waiting if a reopen sets it.
        currentlyOpen.Animator.SetBool(openParameterId, true);
    }

    /// <summary>
    /// The last history entry is the current panel; going back removes it and reopens the one
    /// before with its original data. For example, [Main, Options, Credits] becomes [Main, Options]
    /// and Options reopens. With one entry or none, screenPrefabs[0] opens instead and is added to
    /// the history.
    /// </summary>
    public void OpenPreviousPanel()
    {
        if (panelHistory.Count > 1)
        {
            MenuPanel panelToOpen = panelHistory.Last.Previous.Value.panelInstance;
            Hashtable data = panelHistory.Last.Previous.Value.panelData;

            panelHistory.RemoveLast();

            OpenPanelInstance(panelToOpen, data, false);
        }
        else
        {
            OpenPanel(screenPrefabs[0]);
        }
    }
    
    public void CloseCurrent()
    {
        StartCoroutine(CloseCurrentCoroutine());
    }
    
    /// <summary>
    /// OnWillClose and panelWillClose run before the animation starts. currentlyOpen is checked
    /// again after each step, because a listener or another close coroutine may have set it to null
    /// meanwhile.
    /// </summary>
    private IEnumerator CloseCurrentCoroutine()
    {
        if (currentlyOpen != null)
        {
            currentlyOpen.OnWillClose();
            panelWillClose(currentlyOpen);

            if (currentlyOpen != null)
            {
                currentlyOpen.Animator.SetBool(openParameterId, false);
            }

            // Waits until the Animator reaches the Closed state, then waits that state's length
            // again before deactivating the panel.
            if (currentlyOpen != null)
            yield return StartCoroutine(WaitForAnimToFinish(currentlyOpen.Animator, ClosedStateName));

            if (currentlyOpen != null)
                yield return new WaitForSeconds(currentlyOpen.Animator.GetCurrentAnimatorStateInfo(0).length);

            if (currentlyOpen != null)
            {
                currentlyOpen.gameObject.SetActive(false);
            }
            currentlyOpen = null;

            ButtonController.onClickEvent(false);
        }

        // The canvas is hidden even when nothing was open.
        canvas.gameObject.SetActive(false);
        yield return null;
    }
    
    /// <summary>
    /// Polls once per frame until layer 0 sits in the named state outside a transition, or until
    /// the Open bool turns true again because a new opening has begun.
    /// </summary>
    IEnumerator WaitForAnimToFinish(Animator anim, string finishState)
    {
        //Let's wait until we enter the state (could take some frames)
        bool closedStateReached = false;
        bool wantToClose = true;
        while (!closedStateReached && wantToClose)
        {
            if (!anim.IsInTransition(0))
            {
                closedStateReached = anim.GetCurrentAnimatorStateInfo(0).IsName(finishState);
            }

            wantToClose = !anim.GetBool(openParameterId);

            yield return new WaitForEndOfFrame();
        }
    }
    
    /// <summary>
    /// Pairs a panel instance with the data it was opened with, so going back can pass the same
    /// Hashtable to OnOpened again.
    /// </summary>
    private class PanelHistoryItem
    {
        public MenuPanel panelInstance;
        public Hashtable panelData;

        public PanelHistoryItem(MenuPanel panelInstance, Hashtable panelData)
        {
            this.panelInstance = panelInstance;
            this.panelData = panelData;
        }

        public PanelHistoryItem(PanelHistoryItem other) : this(other.panelInstance, other.panelData)
        {
            
        }
    }
}
