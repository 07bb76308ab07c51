// Does Unity's part for the program's start: creates the GameObject with LaunchManager, as the first
// scene holds it, runs frames of game time and prints the log, until the launch has loaded "Home".
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main()
    {
        Host.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-start");
        new GameObject("LaunchManager").AddComponent<LaunchManager>();
        while (SceneManager.GetActiveScene().name != "Home")
        {
            if (Time.time > 10f)
            {
                Console.WriteLine("Home was not loaded after 10 s of game time");
                return 1;
            }
            Host.Step();
        }
        Console.WriteLine("Started: scene " + SceneManager.GetActiveScene().name + " after " + Time.time.ToString("0.00") + " s, module " + ModuleManager.Instance.currentModule);
        return 0;
    }
}
