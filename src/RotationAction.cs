using UnityEngine;

/// <summary>
/// Spins about z one full turn every 1/speedRate seconds, counted from Start.
/// </summary>
public class RotationAction : MonoBehaviour
{
    float startTime;

    public float speedRate = 1.0f;

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        float elapsedTime = (Time.time - startTime) * speedRate;
        // Wrapping to [0, 1) keeps the Euler angle within 0–360°.
        elapsedTime -= (int)elapsedTime;

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Rad2Deg * 2 * Mathf.PI * elapsedTime));
    }
}
