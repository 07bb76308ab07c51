/*
 * Gives lazily computed horizontal camera limits that keep a canvas of width cavs inside the
 * marker transforms cameraMinX and cameraMaxX. Each bound starts at a float extreme, which marks
 * it as not yet computed.
 */
using UnityEngine;

public class CameraRange : MonoBehaviour
{
    public Transform cameraMaxX;
    public Transform cameraMinX;
    public GameObject cavs;

    protected float xMax = float.MaxValue;
    protected float xMin = float.MinValue;

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void ComputeXMax()
    {
        RectTransform rect = cavs.GetComponent<RectTransform>();

        float width;
        // World width is the local x scale times the rect width. For example, scale 0.01 and width
        // 1080 give 10.8, so the limit sits 5.4 inside the marker.
        width = cavs.transform.localScale.x * rect.rect.width;

        if (cameraMaxX != null)
        {
            // With no marker, xMax stays float.MaxValue, so GetXMax recomputes it on every call.
            xMax = cameraMaxX.transform.position.x - width / 2;
        }
    }

    public float GetXMax()
    {
        if (xMax == float.MaxValue)
        {
            ComputeXMax();
        }
        return xMax;
    }

    void ComputeXMin()
    {
        RectTransform rect = cavs.GetComponent<RectTransform>();

        float width;
        width = cavs.transform.localScale.x * rect.rect.width;

        if (cameraMinX != null)
        {
            // Mirrors the max bound: the limit is moved half a canvas width to the right of the
            // left marker.
            xMin = cameraMinX.transform.position.x + width / 2;
        }

    }

    public float GetXMin()
    {
        if (xMin == float.MinValue)
        {
            ComputeXMin();
        }
        return xMin;
    }
}
