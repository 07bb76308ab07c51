/*
 * Keeps one persistent manager that sets frame rate and multi-touch, counts open interstitial ads
 * through PluginManager's show and remove events, and shows an interstitial when the app returns
 * to the foreground. A tap some time after an interstitial opens forces the ad to be reported
 * collapsed and restores time scale and audio.
 */
using System.Collections.Generic;
using TALDALIA;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TALDALIA
{
  public class MyGlobalManager : MonoBehaviour
  {
    public bool multiTouchEnabled;

    private static MyGlobalManager m_instance;
    private int _ads;
    private float _canClickTime;

    public int frameRate = 60;

    /// <summary>
    /// Instance of GlobalManager (singleton class)
    /// </summary>
    public static MyGlobalManager Instance
    {
      get
      {
        // AddComponent runs Awake at once, which stores the new component in m_instance, so later
        // calls return it.
        if (m_instance == null)
        {
          var go = new GameObject("[GlobalManager]");
          return go.AddComponent<MyGlobalManager>();
        }
        return m_instance;
      }
    }

    #region Unity Events Function

    /// <summary>
    /// Use for initialization.
    /// </summary>
    void Awake()
    {
      // A later copy destroys itself, so only the first manager survives scene loads.
      if (m_instance)
      {
        Destroy(gameObject);
        return;
      }

      gameObject.name = "[GlobalManager]";
      m_instance = this;
      DontDestroyOnLoad(gameObject);
      Application.targetFrameRate = frameRate;
      Input.multiTouchEnabled = multiTouchEnabled;
    }

    void Start(){
	PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
	PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
    }

    public UnityEvent onAppResume;

    void OnApplicationWillEnterForeground()
    {
      if (onAppResume != null)
      {
        onAppResume.Invoke();
      }

      if ( ! PluginManager.Instance.IsAdRemovedByIAP) {
        int buildIdx = SceneManager.GetActiveScene ().buildIndex;
        // buildIdx > showBannerSceneIdx - 1 means the build index is at least showBannerSceneIdx;
        // with 2, scenes 2 and up qualify. The early return skips RemoveNativeBlack, which ShowAD
        // calls itself.
        if ( buildIdx > PluginManager.Instance.showBannerSceneIdx - 1 && ! PluginManager.Instance.isIap && ! PluginManager.Instance.CheckScreenAdIsShowed ()) {
          Debug.Log ("OnApplicationWillEnterForeground: will show interstitial.");
          ShowAD ();
          return;
        }
      }
      RemoveNativeBlack ();
    }

    void OnAdsShowHandler(AdType type){
      if (type == AdType.Interstitial || type == AdType.Interstitial_new) {
        _ads ++;
        _canClickTime = 3.0f;
        print("Ads>>"+_ads);
      }
    }
    
    void OnAdsRemoveHandler(AdType type){
      if (type == AdType.Interstitial || type == AdType.Interstitial_new) {
        _ads --;
        print("Ads>>" + _ads);

        BlockLayer.Remove();
        RemoveNativeBlack();
      }
    }

    // Update is called once per frame
    void Update()
    {
        // Drops by 0.01 per frame, not per second: the 3.0 set on show runs out after about 300
        // frames, five seconds at 60 fps.
        _canClickTime -= 0.01f;
        if(_canClickTime < 0  && _ads > 0 && Input.GetMouseButtonDown(0)){
          print("Ads>> click");
          PluginManager.Instance.OnInterstitialRewardAction = null;
          PluginManager.Instance.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"2722\"}");
          _ads = 0;
          
          Time.timeScale = 1f;
          AudioListener.pause = false;
        }
    }

    #endregion

    public void SendEnterGame(){}


    public void RemoveNativeBlack(){
      if (Application.platform == RuntimePlatform.Android) {
      } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
      }
    }

    private void ShowAD() {
      if ( ! PluginManager.Instance.IsAdRemovedByIAP) {
        BlockLayer.Show("Prefabs/BlockLayer2");
         // The block layer goes after 1 second when the ad call returns true, otherwise at once.
         if( PluginManager.Instance.adsPlugin.ShowAd(AdType.Interstitial)){
	 	BlockLayer.Remove(1f);
         }else{
	 	BlockLayer.Remove(0f);
         }
      }
		
      RemoveNativeBlack();
    }
  }
}
