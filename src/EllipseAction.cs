using UnityEngine;


/// <summary>
/// Shared settings for ellipse motion: semi-axes _a (x) and _b (y), centre and turns per second.
/// </summary>
public class EllipseAction : MonoBehaviour
{
    public float _a = 2;
    public float _b = 1;
    public Vector2 _center = Vector2.zero;
    public float speedRate = 1.0f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
