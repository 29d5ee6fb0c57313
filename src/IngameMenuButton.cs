/*
 * Shows or hides an in-game button by cross-fading its animator to the Show or Hide state over 0.1
 * seconds; hiding also stops its particles if any are assigned.
 */
using UnityEngine;

public class IngameMenuButton : MonoBehaviour
{
    public Animator animator;
    public ParticleSystem particles;

    private const string ShowState = "Show";
    private const string HideState = "Hide";

    public void Show()
    {
        animator.CrossFade(ShowState, 0.1f);
    }

    public void Hide()
    {
        animator.CrossFade(HideState, 0.1f);
        if (particles != null)
        {
            particles.Stop();
        }
    }
}
