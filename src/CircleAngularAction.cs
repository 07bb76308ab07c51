/*
 * Moves the object around a circle of radius _r centred on _center, making one turn per
 * 1/speedRate seconds counted from Start. It can optionally halt at stopAngle and report that
 * through OnStop.
 */
using UnityEngine;
using UnityEngine.Events;

public class CircleAngularAction : CircleAction
{
    float startTime;

    public bool useStopAngle;
    public float stopAngle;

    bool end = false;
    public float angle;
    public UnityAction<GameObject> OnStop;

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (end)
            return;
        float elapsedTime = (Time.time - startTime) * speedRate;
        // Keeps only the fractional part, so the phase repeats from 0 up to 1. For example, 2.3 s
        // at speedRate 0.5 gives 1.15, then 0.15.
        elapsedTime -= (int)elapsedTime;

        float x = 0, y = 0;

        angle = 2 * Mathf.PI * elapsedTime;

        // The stop test compares radians with a tolerance of 0.08. On a match, the angle snaps to
        // stopAngle and the phase is recomputed, so the quarter chosen below agrees with the
        // snapped angle.
        if (useStopAngle && (Mathf.Abs(angle - stopAngle) <= 0.08f))
        {
            angle = stopAngle;
            elapsedTime = angle / (2 * Mathf.PI);
            end = true;
        }
        // y = k * x
        float k = Mathf.Tan(angle);
        // The phase decides the sign of x: positive in the first and last quarters, negative in
        // the middle two. Since k = tan(angle), r*r/sqrt(k²r²+r²) reduces to r*|cos(angle)|, and y
        // = kx follows.
        if (elapsedTime < 0.25)
        {
            // +
            x = _r * _r / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_r, 2) + Mathf.Pow(_r, 2));
            y = k * x;
        }
        else if (elapsedTime < 0.5)
        {
            // -
            x = -(_r * _r) / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_r, 2) + Mathf.Pow(_r, 2));
            y = k * x;
        }
        else if (elapsedTime < 0.75)
        {
            // -
            x = -(_r * _r) / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_r, 2) + Mathf.Pow(_r, 2));
            y = k * x;
        }
        else
        {
            // +
            x = _r * _r / Mathf.Sqrt(Mathf.Pow(k, 2) * Mathf.Pow(_r, 2) + Mathf.Pow(_r, 2));
            y = k * x;
        }

        Vector2 pos = _center + new Vector2(x, y);
        transform.position = pos;

        // Fires only on the frame that sets end, because every later Update returns early.
        if (end && OnStop != null)
        {
            OnStop(gameObject);
        }
    }
}
