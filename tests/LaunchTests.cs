/*
 * Checks the launch flow: adding a LaunchManager makes the studio module current on the first
 * frame, and the Home scene replaces it, along with the manager, only once five seconds have run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchEntersTheStudioModuleAndLoadsHomeAfterFiveSeconds()
    {
        new GameObject("LaunchManager").AddComponent<LaunchManager>();
        Host.Step();
        Assert.Equal("dailycare1.0_studio", ModuleManager.Instance.currentModule);

        // Running 4.9 s and then 0.2 s brackets the five-second mark, so the scene may change
        // neither early nor late.
        Host.Run(4.9f);
        Assert.NotEqual("Home", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("LaunchManager"));

        Host.Run(0.2f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("LaunchManager"));
    }
}
