/*
 * Spins its transform about Z in fixed steps. It uses unscaled time, so it keeps turning while
 * timeScale is zero.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour
{
    private float startTime;
    private float angle;
    public int steps = 12;
    public float delay = 0.2f;

    void OnEnable()
    {
        startTime = Time.unscaledTime;
        // With the defaults, -360/12 gives -30° every 0.2 s, so one full turn takes 2.4 s.
        angle = -360f / steps;
    }

    void Update()
    {
        if (Time.unscaledTime > startTime + delay)
        {
            startTime = Time.unscaledTime;
            transform.Rotate(0, 0, angle);
        }
    }
}
