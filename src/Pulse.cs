/*
 * Scales this object around its starting size by a sine wave of the given frequency and amplitude.
 */
using UnityEngine;


public class Pulse : MonoBehaviour
{
    public float frequency = 3;

    public float amplitude = 0.1f;
    Vector3 startScale;

    void Start()
    {
        startScale = transform.localScale;
    }

    void Update()
    {
        transform.localScale = startScale + Vector3.one * (Mathf.Sin(Time.time * frequency) * amplitude);
    }
}
