using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: the engine stand-in and the game's singletons live for the process, so the tests
/// run one at a time, and each starts from a reset host with empty PlayerPrefs in a temp folder.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Host.Reset();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>The scene's orthographic main camera at (0, 0, -10).</summary>
    protected static Camera MakeMainCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        return go.AddComponent<Camera>();
    }

    /// <summary>A player's tap at a screen position: press for one frame, then release.</summary>
    protected static void Tap(Vector3 screenPos)
    {
        Host.mousePosition = screenPos;
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.SetMouseButton(0, false);
        Host.Step();
    }

    /// <summary>A player's click on a button, toggle or other pointer-click control.</summary>
    protected static void Click(Component c)
    {
        ((IPointerClickHandler)c).OnPointerClick(new PointerEventData(null));
    }

    /// <summary>A player's click on the control at that path under an object (a popup's button).</summary>
    protected static void Click(Component parent, string path)
    {
        Click(parent.transform.Find(path).GetComponent<Selectable>());
    }

    /// <summary>Whether the game's AudioManager is playing the clip of that name.</summary>
    protected static bool Playing(string clip)
    {
        foreach (AudioSource s in AudioManager.Instance.GetComponents<AudioSource>())
            if (s.isPlaying && s.clip != null && s.clip.name == clip) return true;
        return false;
    }
}
