// Stand-in for the ads/billing/share SDK (Plugin_Ext.PluginManager): answers unpaid, no ad ready, no
// reward, no permission, offline; records toasts, alerts, rate calls, shares, album saves and purchase
// requests. Only a test sets the switches (adReady, rewardAdReady, permissionGranted, netAvailable)
// or reports what the device would (ReportPurchase, ReportRestore, FinishAd).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Plugin_Ext
{
    public class PluginManager : MonoBehaviour
    {
        private static PluginManager instance;

        public static PluginManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("PluginManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<PluginManager>();
                }
                return instance;
            }
        }

        public static bool netAvailable;

        public bool IsAdRemovedByIAP { get; set; }
        public bool isIap;
        public int showBannerSceneIdx;

        public AdsPlugin adsPlugin;
        public InternalSDK internalSDk = new InternalSDK();
        public SharePlugin sharePlugin = new SharePlugin();

        // Test-side switches: an interstitial is ready; a reward ad is ready; a permission request is granted.
        public bool adReady;
        public bool rewardAdReady;
        public bool permissionGranted;

        // Recorded billing calls: the ids asked for, and how often a restore was asked.
        public readonly List<string> purchaseRequests = new List<string>();
        public int restoreRequests;

        public event Action<string, int, bool> OnAdsRewardHandler;
        public event Action<AdType> OnAdsShowHandler;
        public event Action<AdType> OnAdsWillRemoveHandler;
        public event Action<AdType> OnAdsRemoveHandler;
        public Action<bool> OnInterstitialRewardAction;
        public event Action<string> OnPurchaseSuccessEvent;
        public event Action<string[]> OnRestoreQuerySuccessEvent;
        public event Action<string> OnRestoreSuccessEvent;
        public event Action OnStartIapEvent;
        public event Action OnEndIapEvent;
        public Action<bool, string> OnPermissionAction;

        private AdType? showing;

        private void Awake()
        {
            adsPlugin = new AdsPlugin(this);
        }

        public bool CheckScreenAdIsShowed()
        {
            return showing != null;
        }

        public void ShowInterstitialRewardAd(Action<bool> onResult)
        {
            if (!rewardAdReady)
            {
                onResult?.Invoke(false);
                return;
            }
            OnInterstitialRewardAction = onResult;
            Show(AdType.Interstitial_new);
        }

        public bool ShowRewardAdOrShowCrossIfRewardNotReady(object arg)
        {
            if (rewardAdReady)
            {
                Show(AdType.REWARD_ADS);
            }
            return rewardAdReady;
        }

        // The device's message when an ad is closed: no reward.
        public void OnAdsCollapsed(string json)
        {
            FinishAd(false);
        }

        public void PurchaseById(string id, SkuType type)
        {
            purchaseRequests.Add(id);
        }

        public void RestoreAllPurchases()
        {
            restoreRequests++;
        }

        public void RequestPermission()
        {
            OnPermissionAction?.Invoke(permissionGranted, string.Empty);
        }

        // Test side: the showing ad closes, with its reward when rewarded.
        public void FinishAd(bool rewarded)
        {
            if (showing == null)
            {
                return;
            }
            AdType type = showing.Value;
            showing = null;
            if (type == AdType.REWARD_ADS && rewarded)
            {
                OnAdsRewardHandler?.Invoke("reward", 1, false);
            }
            Action<bool> onResult = OnInterstitialRewardAction;
            OnInterstitialRewardAction = null;
            onResult?.Invoke(rewarded);
            OnAdsWillRemoveHandler?.Invoke(type);
            OnAdsRemoveHandler?.Invoke(type);
        }

        // Test side: the store reports a purchase of id.
        public void ReportPurchase(string id)
        {
            OnPurchaseSuccessEvent?.Invoke(id);
        }

        // Test side: the store answers a restore with these owned ids.
        public void ReportRestore(params string[] ids)
        {
            OnRestoreQuerySuccessEvent?.Invoke(ids);
        }

        private bool Show(AdType type)
        {
            showing = type;
            OnAdsShowHandler?.Invoke(type);
            return true;
        }

        public class AdsPlugin
        {
            private readonly PluginManager owner;

            public AdsPlugin(PluginManager owner)
            {
                this.owner = owner;
            }

            public bool ShowAd(int place)
            {
                return ShowAd(AdType.Interstitial);
            }

            public bool ShowAd(ADS_EVENTS place)
            {
                return ShowAd(AdType.Interstitial);
            }

            public bool ShowAd(GOOGLE_ADS_PLACE place)
            {
                return ShowAd(AdType.Interstitial);
            }

            public bool ShowAd(AdType type)
            {
                return owner.adReady && owner.Show(type);
            }
        }

        public class InternalSDK
        {
            public readonly List<string> toasts = new List<string>();
            public readonly List<string> alerts = new List<string>();
            public int rateCalls;

            public void makeToast(string msg)
            {
                toasts.Add(msg);
            }

            public void popAlertDialog(string msg)
            {
                alerts.Add(msg);
            }

            public void rateUs()
            {
                rateCalls++;
            }
        }

        public class SharePlugin
        {
            // "Facebook|msg|img", "Twitter|msg|img", "Email|subject|msg|img"; saved videos as "path|album".
            public readonly List<string> shares = new List<string>();
            public readonly List<string> savedVideos = new List<string>();

            public void ShareToFacebook(string msg, string imgPath)
            {
                shares.Add("Facebook|" + msg + "|" + imgPath);
            }

            public void ShareToTwitter(string msg, string imgPath)
            {
                shares.Add("Twitter|" + msg + "|" + imgPath);
            }

            public void ShareToEmail(string subject, string msg, string imgPath)
            {
                shares.Add("Email|" + subject + "|" + msg + "|" + imgPath);
            }

            public void SaveVideo(string path, string album)
            {
                savedVideos.Add(path + "|" + album);
            }
        }
    }
}
