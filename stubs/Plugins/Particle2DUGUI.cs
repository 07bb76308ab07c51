// Stand-in for the 2D particle plug-in's Particle2DUGUI (UI particles): nothing drawn; keeps whether it plays.
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}
