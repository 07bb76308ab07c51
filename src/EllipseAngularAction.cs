/*
 * Moves the object around an ellipse with semi-axes _a and _b centred on _center. It makes one lap
 * per 1/speedRate seconds, and the polar angle advances at a steady rate.
 */
using UnityEngine;

public class EllipseAngularAction : EllipseAction
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Uses Time.time directly, so every instance with the same speedRate stays in phase,
        // whenever it started.
        float elapsedTime = Time.time * speedRate;
        // Keeps only the fractional part of the scaled time, so the phase runs from 0 up to 1 and
        // repeats.
        elapsedTime -= (int)elapsedTime;

        float x = 0, y = 0;

        float angle = 2 * Mathf.PI * elapsedTime;
        // y = k * x
        float k = Mathf.Tan(angle);
        // Solving y = kx with x²/a² + y²/b² = 1 gives |x| = ab/sqrt(k²a² + b²); the quarter picks
        // the sign. For example, with a = 2, b = 1 and angle 0, k = 0, so x = 2 and y = 0.
        if (elapsedTime <= 0.25)
        {
            // +
            x = _a * _b / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_a, 2) + Mathf.Pow(_b, 2));
            y = k * x;
        }
        else if (elapsedTime <= 0.5)
        {
            // -
            x = -(_a * _b) / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_a, 2) + Mathf.Pow(_b, 2));
            y = k * x;
        }
        else if (elapsedTime <= 0.75)
        {
            // -
            x = -(_a * _b) / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_a, 2) + Mathf.Pow(_b, 2));
            y = k * x;
        }
        else
        {
            // +
            x = _a * _b / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_a, 2) + Mathf.Pow(_b, 2));
            y = k * x;
        }

        Vector2 pos = _center + new Vector2(x, y);
        transform.position = pos;
    }
}
