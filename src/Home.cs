/*
 * Runs the home screen. Awake creates the dialog-text and payment objects if they are missing.
 * Start restores the saved sound setting into the toggle, enters the home module, starts the
 * background music, loads dialog data and starts the owned-purchases check. The intro is chained
 * through callbacks: OnAnimationEnd starts the top wall reel, then OnShowUIItemEnd reacts to each
 * finished item by name to start the next step. PlayAction plays feedback and loads the Map scene
 * after a short delay, while the Escape key opens the exit box.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Home : BaseLayer {

	/// <summary>
	/// The Toggle on this object works the other way round from sound: isOn true means sound is
	/// off. Start and OnToggle both depend on this.
	/// </summary>
	public GameObject toggleObj;
	//waller belt
	public GameObject wallTop;
	public GameObject wallBottom;
	public GameObject btnPlay;
	/// <summary>
	/// Each btnNormal[i] is tweened to btnPosNormal[i], so btnPosNormal needs at least as many
	/// entries as btnNormal.
	/// </summary>
	public GameObject[] btnNormal;
	public Vector3[] btnPosNormal;
    public GameObject meangirlLead;
    public ExitBox exitBox;
    string androidPrivacyUrl = "http://www.studio.example/privacy/";

    // Use this for initialization
    void Awake()
    {
        //load dialog data
        if (DialogTextData.Instance == null)
            new GameObject().AddComponent<DialogTextData>();
        // The lookup is by object name, and the payment object is created only when no object with
        // that name is found.
        if (GameObject.Find("PayMonoBehaviour") == null)
            new GameObject().AddComponent<PayMonoBehaviour>();
    }
	protected override void Start() 
	{
		TALDALIA.MyGlobalManager.Instance.SendEnterGame();
		// The default of 1 turns sound on when no preference has been saved yet.
		GameData.instance.soundOn = PlayerPrefs.GetInt ("SoundOn", 1) == 1;
		if (GameData.instance.soundOn)
			toggleObj.GetComponent<Toggle> ().isOn = false;
		else
			toggleObj.GetComponent<Toggle> ().isOn = true;

		ModuleManager.Instance.EnterModule ("dailycare1.0_home", false);
        AudioManager.Instance.StopAll();
		AudioManager.Instance.PlayBgMusic (AudioPathManager.Instance.GetBGMusicPath ("1 - home, rehearsal,stage decoration", true));             
		// Both buttons are hidden on every start, so OnClickPrivacy and OnClickRateus can only run
		// if something enables these buttons again.
		transform.Find ("ButtonPrivacy").gameObject.SetActive (false);
		transform.Find ("ButtonRateUs").gameObject.SetActive (false);
		// DialogTextData.Instance is not null here because Awake created it if it was missing.
		DialogTextData.Instance.LoadData ();
		PayHelper.Instance.StartOwnedPurchases();
    }
	
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            exitBox.Show();
        }
    }
	/// <summary>
	/// Does nothing once ads are removed by purchase. The block layer covers the screen while the
	/// ad is requested, and it is removed with argument 1 if the ad was shown and 0 if not.
	/// </summary>
	void ShowAD(){		
		if(!PluginManager.Instance.IsAdRemovedByIAP){
			BlockLayer.Show("Prefabs/BlockLayer2");
			bool res = PluginManager.Instance.adsPlugin.ShowAd(ADS_EVENTS.INVOKED_ON_GAME_START);

			if (res) {				
				BlockLayer.Remove (1);
			} else {
				BlockLayer.Remove (0);
			}
		}
	}
	public void OnAnimationEnd(GameObject go)
	{
		wallTop.GetComponent<ReelAnimation> ().enabled = true;
        this.meangirlLead.GetComponent<Animator>().Play("meangirl_lead_breath");
        // Fixed world position for the lead character once the intro animation ends.
        this.meangirlLead.transform.position = new Vector3(1.08f, -3.92f, 0);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("020 title",true));
        AudioManager.Instance.PlayMusic (AudioPathManager.Instance.GetSoundPath ("acnecream_use"),1);
		
    }
	public void OnShowUIItemEnd(GameObject go)
	{
		// Names drive the intro chain: "Top" starts the bottom wall, "Bottom" starts the play
		// button and slides the other buttons in, and "BtnPlay" stops the loop that OnAnimationEnd
		// started. Any other name is ignored.
		switch (go.name) {
		default:
			break;
		case "Top":
			wallBottom.GetComponent<ReelAnimation> ().enabled = true;			
			break;
		case  "Bottom":			
			btnPlay.GetComponent<ReelAnimationUI> ().enabled = true;
			for(int i=0;i<btnNormal.Length;i++){
						// Each button slides to its anchored position over 0.5 s with an overshoot
						// ease.
						btnNormal [i].GetComponent<RectTransform> ().DOAnchorPos (btnPosNormal [i], 0.5f).SetEase (Ease.OutBack);	
			}
			break;
		case  "BtnPlay":
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("acnecream_use"));
            break;
			
		}
	}
	void GoToMapScene(){
		// The previous scene is recorded before the load so the Map scene can tell it came from
		// Home.
		UIManager.instance.preScene = "Home";
        SceneManager.LoadScene("Map");        
	}
	public void PlayAction()
	{		
		btnPlay.GetComponentInChildren<Particle2DUGUI> ().Play();
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_play"));
        // Invoke finds the method by its string name, so renaming GoToMapScene stops the scene
        // change without a compile error.
        Invoke("GoToMapScene", 1.2f);        
        UIManager.instance.LockScreen(1f);
    }
	public void OnClickStore ()
	{
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common"));
		UIManager.ShowMainStoreUI(GameObject.Find("Canvas/ShopCanvas").transform);

	}
	public void OnClickRateus ()
	{
		UIManager.ShowRateus(GameObject.Find("Canvas/ShopCanvas").transform);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common"));
	}
	public void OnClickPrivacy ()
	{
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common"));
       
        Application.OpenURL(androidPrivacyUrl);

    }
	public void OnToggle (GameObject toggle)
    {
        // isOn true turns sound off: it saves 0, stops all audio and sets volume to 0. The other
        // branch only restores volume and the flag, so stopped music is not restarted here.
        if (toggle.GetComponent<Toggle> ().isOn == true) {
			Debug.Log ("Turn off music");
			PlayerPrefs.SetInt ("SoundOn", 0);
			GameData.instance.soundOn = false;
			AudioManager.Instance.StopAll();
			AudioManager.Instance.volume = 0;
		} else {
			Debug.Log ("Turn on music");
			GameData.instance.soundOn = true;
			PlayerPrefs.SetInt ("SoundOn", 1);
			AudioManager.Instance.volume = 1;
		}
    }
}
