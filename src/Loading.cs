/*
 * Create instantiates the loading prefab from Resources, adds 0.2 to the y scale of its Content/Bg
 * child (for example 1 becomes 1.2), and stores the given delay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{

	string nextScene;
	float delay;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public static Loading Create (float delay = 0)
	{
		Loading loadingInstance = Instantiate (Resources.Load<Loading> ("Prefabs/Loading/Loading"));
		Transform bg = loadingInstance.transform.Find ("Content/Bg");
		bg.localScale = new Vector3 (bg.localScale.x, bg.localScale.y + 0.2f, bg.localScale.z);
		loadingInstance.delay = delay;
		return loadingInstance;
	}


}
