/*
 * Keeps one persistent manager across scenes: the first copy to wake claims the instance, survives
 * scene loads and applies the frame rate and multi-touch settings, while later copies destroy
 * themselves. When its foreground handler is called, it may show an interstitial ad behind a
 * blocking overlay before invoking onAppResume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MeldaBex
{
    public class GlobalManager : MonoBehaviour
    {
        private static GlobalManager m_instance;
        public int frameRate = 60;
        public bool multiTouchEnabled;

        /// <summary>
        /// When no instance exists, a new object is created; AddComponent runs Awake at once, which
        /// sets m_instance, so later calls return this same component.
        /// </summary>
        public static GlobalManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    GameObject g = new GameObject("[GlobalManager]");
                    return g.AddComponent<GlobalManager>();
                }
                else
                {
                    return m_instance;
                }
            }
        }

        public UnityEvent onAppResume;

        void Awake()
        {
            if (m_instance)
            {
                Destroy(gameObject);
                return;
            }

            gameObject.name = "[GlobalManager]";
            m_instance = this;

            DontDestroyOnLoad(gameObject);

            // A manager created through Instance uses the field defaults, 60 frames per second and
            // multi-touch off.
            Application.targetFrameRate = frameRate;
            Input.multiTouchEnabled = multiTouchEnabled;
        }



        private void ShowAD()
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                BlockLayer.Show();
                // When the ad shows, the screen is cleared to black and the overlay is removed
                // after one second; otherwise it is removed immediately.
                if (PluginManager.Instance.adsPlugin.ShowAd(GOOGLE_ADS_PLACE.FromOpenState))
                {
                    GL.Clear(true, true, Color.black);
                    BlockLayer.Remove(1);
                }
                else
                {
                    BlockLayer.Remove(0);
                }
            }
        }

        void OnApplicationWillEnterForeground()
        {
            if (!PluginManager.Instance.IsAdRemovedByIAP)
            {
                // The build index must be at least showBannerSceneIdx; with an index of 2, scenes
                // 2 and up qualify.
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex > PluginManager.Instance.showBannerSceneIdx - 1 && !PluginManager.Instance.isIap && !PluginManager.Instance.CheckScreenAdIsShowed())
                {
                    Debug.Log("OnApplicationWillEnterForeground: will show interstitial.");
                    ShowAD();
                }
            }

            // Invoked whether or not an ad was shown.
            onAppResume.Invoke();
        }
    }
}
