/*
 * Switches between three snow effects from an on-screen IMGUI menu: all start inactive, each named
 * button activates its effect and deactivates the other two, and Close turns all three off, so
 * these buttons leave at most one effect active.
 */
using UnityEngine;

public class Snow : MonoBehaviour
{
    public GameObject Blizzard;
    public GameObject FastSnow;
    public GameObject FluffySnow;

    void Start()
    {
        Blizzard.SetActiveRecursively(false);
        FastSnow.SetActiveRecursively(false);
        FluffySnow.SetActiveRecursively(false);
    }

    /// <summary>
    /// Called for every GUI event; GUILayout.Button returns true only when that button is clicked.
    /// </summary>
    void OnGUI()
    {
        if (GUILayout.Button("Blizzard"))
        {
            Blizzard.SetActiveRecursively(true);
            FastSnow.SetActiveRecursively(false);
            FluffySnow.SetActiveRecursively(false);
        }
        if (GUILayout.Button("FastSnow"))
        {
            FastSnow.SetActiveRecursively(true);
            Blizzard.SetActiveRecursively(false);
            FluffySnow.SetActiveRecursively(false);
        }
        if (GUILayout.Button("FluffySnow"))
        {
            FluffySnow.SetActiveRecursively(true);
            Blizzard.SetActiveRecursively(false);
            FastSnow.SetActiveRecursively(false);
        }

        if (GUILayout.Button("Close"))
        {
            Blizzard.SetActiveRecursively(false);
            FastSnow.SetActiveRecursively(false);
            FluffySnow.SetActiveRecursively(false);
        }
    }
}
