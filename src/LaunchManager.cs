/*
 * Enters the studio module on start, then loads the Home scene after ConstDefine.LOADING_TIME.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LaunchManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Debug.Log("LaunchManager:"+transform.name);
		ModuleManager.Instance.EnterModule("dailycare1.0_studio", false);
        ScheduleManager.Schedule(() =>
        {
            SceneManager.LoadScene("Home");
        },ConstDefine.LOADING_TIME);
    }
    
}
