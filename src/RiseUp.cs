/*
 * Slides this object's transform away from its resting place and back along the y axis, with one
 * frame-driven coroutine for each direction. SlideDown records the resting position on its first
 * call and starts Slide, which pushes the object upward with growing speed. SlideUp starts
 * SlideFromTop, which places the object 1000 units below that position and eases it back up. The
 * two coroutines share the shoudBeVisible flag, and each checks it after every frame and quits
 * once the opposite slide has been requested.
 */
using UnityEngine;
using System.Collections;

public class RiseUp : MonoBehaviour
{
    public static RiseUp instance;
    private bool slide = false;
    private bool slideFromTop = false;

    /// <summary>
    /// Stays true until SlideDown has captured originalPos. Later calls therefore keep the first
    /// resting position rather than a mid-slide one. If SlideUp runs before any SlideDown,
    /// originalPos is still its default of zero.
    /// </summary>
    private bool first = true;
    private Vector3 originalPos;

    public bool IsSliding
    {
        get
        {
            return slide || slideFromTop;
        }
    }

    private bool shoudBeVisible = true;

    private void Awake()
    {
        instance = this;
    }

    public void OnDestroy()
    {
        instance = null;
    }

    public void SlideDown()
    {

        shoudBeVisible = false;

        if(!slide)
        {
            slide = true;

            if (first)
            {
                originalPos = this.transform.position;
                first = false;
            }

            StartCoroutine(Slide());
        }
    }

    public void SlideUp()
    {
        // Slide never clears this flag itself, so SlideDown can start again only after SlideUp has
        // been called.
        slide = false;

        shoudBeVisible = true;

        if(!slideFromTop)
        {
            slideFromTop = true;
            StartCoroutine(SlideFromTop());
        }
    }

    private IEnumerator SlideFromTop()
    {
        this.transform.position = originalPos - new Vector3(0f, 1000f, 0f);

        Vector3 v = new Vector3(0, 20, 0);
        
        while(this.enabled)
        {
            this.transform.position += v;
            // Speed decays by 0.1% per frame: 20, 19.98, 19.96 and so on. Starting 1000 below the
            // target, the object covers the distance in about 51 frames.
            v *= 0.999f;

            yield return null;

            // Stops one step early when the next step would pass originalPos, and the assignment
            // after the loop snaps it exactly into place.
            if(this.transform.position.y + v.y > originalPos.y)
            {
                break;
            }

            if(!shoudBeVisible)
            {
                // SlideDown has started Slide: this slide ends here.
                slideFromTop = false;
                yield break;
            }
        }

        this.transform.position = originalPos;
        slideFromTop = false;
    }

    private IEnumerator Slide()
    {

        Vector3 v = new Vector3(0, 0.1f, 0);

        while(this.enabled)
        {
            this.transform.position += v;
            // Speed grows by 20% per frame from 0.1, so the step grows past 100 units within about
            // 38 frames.
            v *= 1.2f;

            yield return null;

            if(this.transform.position.y > 1000)
            {
                break;
            }

            if(shoudBeVisible)
            {
                // SlideUp has started SlideFromTop: this slide ends here.
                yield break;
            }
        }        
    }
}
