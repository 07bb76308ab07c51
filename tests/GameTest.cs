using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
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
}
