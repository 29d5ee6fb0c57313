/*
 * Shows tap feedback. Play sets the color and restarts the Animation, and Update fades the alpha
 * from its peak to zero over 0.3 seconds: full opacity at 1.5x scale when bigger is set, half
 * opacity at normal scale otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapCircle : MonoBehaviour
{
    public Animation anim;
    public Image sprite;

    private float startTime;
    private float duration;
    private bool bigger;

    private Vector3 normalScale;
    private Vector3 biggerScale;

    private void Start()
    {
        normalScale = Vector3.one;
        biggerScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    public void Play(Color color, bool bigger = false)
    {
        this.bigger = bigger;
        sprite.color = color;
        startTime = Time.time;
        duration = 0.3f;

        if (anim.isPlaying)
        {
            // A playing animation is rewound so each tap starts it again from the beginning.
            anim.Rewind();
        }
        else
        {
            anim.Play(PlayMode.StopAll);
        }
    }

    private void Update()
    {
        float maxAlpha = bigger ? 1.0f : 0.5f;
        transform.localScale = bigger ? biggerScale : normalScale;
        // Example: 0.15 seconds after Play, progress is 0.5, so alpha is 0.25 normally or 0.5 when
        // bigger.
        float progress = Mathf.InverseLerp(startTime, startTime + duration, Time.time);
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, (1 - progress) * maxAlpha);
    }
}
