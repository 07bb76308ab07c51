/*
 * Moves the object around an ellipse centred on _center, one lap per 1/speedRate seconds. It uses
 * the parametric angle, so the result equals (a·cos t, b·sin t).
 */
using UnityEngine;

public class EllipseLinearAction : EllipseAction
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        float elapsedTime = Time.time * speedRate;
        elapsedTime -= (int)elapsedTime;

        float x = 0, y = 0;

        float angle = 2 * Mathf.PI * elapsedTime;
        // y = k * x
        float k = Mathf.Tan(angle);
        // |x| = a/sqrt(1+k²) is a·|cos t|, and the quarter sign restores cos t. y =
        // ±k·b/sqrt(1+k²) likewise becomes b·sin t. For example, with a = 2, b = 1 and phase
        // 0.125, t = π/4, giving x ≈ 1.41 and y ≈ 0.71.
        if (elapsedTime <= 0.25)
        {
            // +
            x = _a / Mathf.Sqrt(1 + k * k);
            y = k * _b / Mathf.Sqrt(1 + k * k);
        }
        else if (elapsedTime <= 0.5)
        {
            // -
            x = -_a / Mathf.Sqrt(1 + k * k);
            y = -k * _b / Mathf.Sqrt(1 + k * k);
        }
        else if (elapsedTime <= 0.75)
        {
            // -
            x = -_a / Mathf.Sqrt(1 + k * k);
            y = -k * _b / Mathf.Sqrt(1 + k * k);
        }
        else
        {
            // +
            x = _a / Mathf.Sqrt(1 + k * k);
            y = k * _b / Mathf.Sqrt(1 + k * k);
        }

        Vector2 pos = _center + new Vector2(x, y);
        transform.position = pos;
    }
}
