/*
 * Pulses the local scale between max and min. It starts at max, steps by speed each physics tick,
 * and reverses direction when the x component leaves the range.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{
    public float min;
    public float max;
    public Vector3 speed;

    [SerializeField] private Vector3 scale;

    private int dir = -1;
    void Start()
    {
        scale = new Vector3(max, max, max);
    }

    void FixedUpdate()
    {
        transform.localScale = scale;
        scale += dir * speed;
        if (scale.x < min || scale.x > max)
        {
            dir *= -1;
        }
    }
}
