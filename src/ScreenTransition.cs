/*
 * Keeps a lazily found singleton that fires begin and end callbacks around screen changes. Awake
 * instantiates each prefab in screenTransitionPrefabs under the canvas, resets its local position
 * and scale, and leaves it inactive. The public transition methods only raise the callbacks and do
 * not read their transition index. UnCover is the only one that also raises onEndTransition, one
 * frame later, through EndAfter.
 */
using UnityEngine;
using System;
using System.Collections;

public class ScreenTransition : MonoBehaviour
{

    /// <summary>
    /// Both callbacks start as empty delegates, so they can be invoked without a null check when
    /// nothing has subscribed.
    /// </summary>
    public Action onBeginTransition = delegate { };
    public Action onEndTransition = delegate { };

    public float transitionTime;

    private static ScreenTransition instance = null;
    public static ScreenTransition Instance
    {
        get
        {
            // ReferenceEquals bypasses Unity's overloaded == operator, so a destroyed but still
            // referenced instance is not looked up again.
            if (object.ReferenceEquals(instance, null))
            {
                instance = GameObject.FindObjectOfType<ScreenTransition>();
            }
            return instance;
        }
    }

    public Canvas canvas;
    public MenuPanel[] screenTransitionPrefabs;
    private MenuPanel[] screenTransitions;

    void Awake()
    {
        instance = this;

        screenTransitions = new MenuPanel[screenTransitionPrefabs.Length];
        for (int i = 0; i < screenTransitionPrefabs.Length; i++)
        {
            MenuPanel p = Instantiate(screenTransitionPrefabs[i]);
            p.transform.SetParent(canvas.transform);
            p.transform.localPosition = Vector3.zero;
            p.transform.localScale = Vector3.one;
            p.gameObject.SetActive(false);
            screenTransitions[i] = p;
        }
    }

    public void Cover(int transition = 0)
    {
        onBeginTransition();
    }

    public void PrepareForUncover(int transition = 0)
    {
        onBeginTransition();
    }

    public void UnCover(int transition = 0)
    {
        onBeginTransition();
        StartCoroutine(EndAfter(transition, transitionTime));
    }

    public void HideImmediate(int transition = 0)
    {
        onEndTransition();
    }

    private IEnumerator EndAfter(int transition, float seconds)
    {
        // Waits one frame before firing onEndTransition, whatever seconds value was passed in.
        yield return null;
        onEndTransition();
    }

}
