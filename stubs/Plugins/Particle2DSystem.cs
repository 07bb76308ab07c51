// Stand-in for the 2D particle plug-in's Particle2DSystem: nothing drawn; keeps the settings and
// whether it plays (Start plays it when playOnAwake).
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public string sortingLayerName = "Default";
    public int sortingOrder;
    public bool playOnAwake = true;

    public bool isPlaying { get; private set; }

    private void Start()
    {
        if (playOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}
