/*
 * Runs a purchase popup for the full version, all levels, all content and ad removal, plus a
 * reward-video unlock. OnStart subscribes to the purchase events, remembers the current volume and
 * greys out or hides buttons for items already owned. On a device, click handlers check ownership
 * and the network before asking the plugin to buy; results come back through OnPurchaseSuccess or
 * OnRestoreQuerySuccess. Those handlers call the Unlock methods, which save the item, dispatch
 * unlock events and refresh the buttons. The video path mutes audio while a reward ad plays, and
 * OnDestroy removes every subscription.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;


public class IapPopUp : BasePopUp {
    /// <summary>
    /// All greys out owned items. Full_Decora hides the level button and Full_Level hides the
    /// content button. In any mode other than All, the popup closes after a full, content or level
    /// unlock.
    /// </summary>
    public enum IapShopType
    {
        All,
        Full_Level,
        Full_Decora,
    }    
    /// <summary>
    /// Holds the most recently awakened popup.
    /// </summary>
    public static IapPopUp Instance;
    public IapPopUp.IapShopType shopType = IapPopUp.IapShopType.All;
    public Button btnFullVersion;
    public Button btnAllLevel;
    public Button btnAllContent;
    public Button btnNoAds;
    public Button btnRestore;
    public Button btnVideo;
    public Image bg;
    public Image bottomImg;
    public Image centerImg;
    public Image topImg;
    public Image miniMainShop;
    public Image miniLvAndDecoa;
    public Image miniPartTitle;

    /// <summary>
    /// OnClickVideo does nothing until SetVideoUnlockCallback has supplied a non-empty id.
    /// </summary>
    string m_videoId;
    System.Action callBack;
    string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";
    /// <summary>
    /// The volume to restore after a reward ad mutes audio. It starts at 1 and is overwritten in
    /// OnStart and before each ad.
    /// </summary>
    float m_Vol = 1;

    void Awake()
    {
        Instance = this;
    }
    protected override void OnStart()
    {
        base.OnStart();        
        AddIapListener();
        m_Vol = AudioManager.Instance.volume;
        InitBtns();
    }

    /// <summary>
    /// Only disables and greys out buttons and never enables them again, so calling it after each
    /// unlock adds greyed buttons. Owning the full version also kills any tweens on the
    /// full-version button.
    /// </summary>
    private void InitBtns()
    {
        var unlockFull = UnlockManager.instance.GetUnlockFullVersion();
        if (unlockFull)
        {
            btnFullVersion.enabled = false;
            btnFullVersion.GetComponent<Image>().color = Color.gray;
            btnFullVersion.transform.DOKill();
        }
        // The Full_Decora and Full_Level modes only hide a button; they do not grey out owned
        // items.
        if (shopType == IapShopType.All)
        {
            if (unlockFull || UnlockManager.instance.GetUnlockAllLevel())
            {
                btnAllLevel.enabled = false;
                btnAllLevel.GetComponent<Image>().color = Color.gray;
            }
            if (unlockFull || UnlockManager.instance.GetUnlockAllContent())
            {
                btnAllContent.enabled = false;
                btnAllContent.GetComponent<Image>().color = Color.gray;
            }
            if (unlockFull || PluginManager.Instance.IsAdRemovedByIAP)
            {
                btnNoAds.enabled = false;
                btnNoAds.GetComponent<Image>().color = Color.gray;
            }
        }
        else if (shopType == IapShopType.Full_Decora)
        {
            btnAllLevel.gameObject.SetActive(false);
        }
        else if (shopType == IapShopType.Full_Level)
        {
            btnAllContent.gameObject.SetActive(false);
        }
    }

    #region ui控制
    public void OnClickGetFullVersion()
    {
        // Each click handler ignores input while this component is disabled.
        if (!this.enabled) return;

        // In the editor the store and the network check are skipped and the item unlocks at once.
        if (Application.isEditor)
        {
            UnlockedFullVersion();
        }
        else
        {
            // A purchase request does not unlock anything here. The unlock arrives later through
            // OnPurchaseSuccess.
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (PluginManager.netAvailable)
            {
                PluginManager.Instance.PurchaseById(UnlockManager.full_version, SkuType.INAPP);
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    public void OnClickGetAllContent()
    {
        if (!this.enabled) return;

        if (Application.isEditor)
        {
            UnlockAllContent();
        }
        else
        {
            // Full ownership is checked before this item, so an owner of the full version gets the
            // "all items" message.
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (UnlockManager.instance.GetUnlockAllContent())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else if (PluginManager.netAvailable)
            {
                PluginManager.Instance.PurchaseById(UnlockManager.all_content, SkuType.INAPP);
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    public void OnClickGetAllLevel()
    {
        if (!this.enabled) return;

        if (Application.isEditor)
        {
            UnlockAllLevel();
        }
        else
        {
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (UnlockManager.instance.GetUnlockAllLevel())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else if (PluginManager.netAvailable)
            {
                PluginManager.Instance.PurchaseById(UnlockManager.all_level, SkuType.INAPP);
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    public void OnClickGetNoAds()
    {
        if (!this.enabled) return;

        if (Application.isEditor)
        {
            UnlockNoAds();
        }
        else
        {
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (PluginManager.Instance.IsAdRemovedByIAP)
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else if (PluginManager.netAvailable)
            {
                PluginManager.Instance.PurchaseById(UnlockManager.no_ads, SkuType.INAPP);
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    /// <summary>
    /// There is no editor branch here, so a restore in the editor still goes through the network
    /// check.
    /// </summary>
    public void OnClickRestore()
    {
        if (!this.enabled) return;

        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
        }
        else if (PluginManager.netAvailable)
        {
            PluginManager.Instance.RestoreAllPurchases();            
        }
        else
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");            
        }
    }

    /// <summary>
    /// The callback runs once, after a successful video unlock, when the popup has closed and been
    /// destroyed.
    /// </summary>
    public void SetVideoUnlockCallback(string id, System.Action callBack)
    {
        this.callBack = callBack;
        m_videoId = id;
    }

    public void OnClickVideo()
    {
        if (this.enabled == false) return;

        if (string.IsNullOrEmpty(m_videoId))
            return;

        if (Application.isEditor)
        {
            OnUnlocked();
        }
        else
        {
            if (PluginManager.netAvailable)
            {
                // Listeners are added and audio is muted only when the plugin reports that an ad
                // was shown. The current volume is saved first so the handlers can restore it.
                if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null))
                {
                    m_Vol = AudioManager.Instance.volume;
                    AudioManager.Instance.volume = 0;
                    PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
                    PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
                }
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog(m_Alert);
            }
        }
    }

    /// <summary>
    /// Unsubscribes before unlocking so a repeated reward event cannot unlock twice. Its parameters
    /// are not read, so any reward event unlocks.
    /// </summary>
    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        RemoveAllVideoListeners();
        OnUnlocked();
        AudioManager.Instance.volume = m_Vol;
    }

    /// <summary>
    /// Only the closing of a reward ad restores volume and unsubscribes; other ad types leave the
    /// listeners in place.
    /// </summary>
    void OnAdsRemovedHandler(AdType adType)
    {
        switch (adType)
        {
            case AdType.REWARD_ADS:
                RemoveAllVideoListeners();
                AudioManager.Instance.volume = m_Vol;
                break;
        }
    }

    void RemoveAllVideoListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
    }

    /// <summary>
    /// The listener is added before Close so that it runs when closing finishes: it destroys the
    /// popup, then runs the callback once and clears it.
    /// </summary>
    void OnUnlocked()
    {
        AudioManager.Instance.volume = m_Vol;
        onCloseEvent.AddListener(() =>
        {
            Destroy(gameObject);
            if (callBack != null)
            {
                callBack();
            }
            callBack = null;
        });
        Close();
    }

    /// <summary>
    /// Closes this popup and, after closing, opens a new one from the "IapPopUp" resource.
    /// </summary>
    public void OnClickStore()
    {
        if (this.enabled == false)
            return;
        AudioManager.Instance.volume = m_Vol;

        onCloseEvent.AddListener(() =>
        {
            Destroy(this.gameObject);
            Show<IapPopUp>("IapPopUp");
        });

        Close();
    }
    #endregion

    #region 内购监听
    /// <summary>
    /// Subscribes to four plugin events, which RemoveIapListener undoes in OnDestroy.
    /// </summary>
    void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;

    }

    void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    /// <summary>
    /// Ids are compared with Equals, and unknown ids are ignored.
    /// </summary>
    void OnPurchaseSuccess(string iapId)
    {
        if (iapId.Equals(UnlockManager.full_version))
        {
            UnlockedFullVersion();
        }
        else if (iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }
        else if (iapId.Equals(UnlockManager.all_level))
        {
            UnlockAllLevel();
        }
        else if (iapId.Equals(UnlockManager.no_ads))
        {
            UnlockNoAds();
        }
    }

    void OnPurchaseFailed(string iapId)
    {

    }

    void OnPurchaseCancelled(string iapId)
    {

    }

    void OnRestoreFailed(string iapId)
    {

    }

    void OnRestoreQuerySuccess(string[] iapIds)
    {
        // A null or empty array does nothing. The full version ends the loop because it covers
        // everything, but items earlier in the array are still unlocked. For example, [no_ads,
        // full_version] runs UnlockNoAds and then UnlockedFullVersion.
        if ((iapIds != null) && (iapIds.Length > 0))
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                if (iapId.Equals(UnlockManager.full_version))
                {
                    UnlockedFullVersion();
                    break;
                }
                else if (iapId.Equals(UnlockManager.all_content))
                {
                    UnlockAllContent();
                }
                else if (iapId.Equals(UnlockManager.all_level))
                {
                    UnlockAllLevel();
                }
                else if (iapId.Equals(UnlockManager.no_ads))
                {
                    UnlockNoAds();
                }
            }
        }
    }

    void OnProductRequestBegin()
    {
        // Blocks input while the plugin talks to the store; OnProductRequestEnd removes the block
        // with argument 0.5.
        BlockLayer.Show("BlockLayer");
    }

    void OnProductRequestEnd()
    {
        BlockLayer.Remove(0.5f);
    }

    void OnProductsNotReady()
    {

    }

    /// <summary>
    /// The guard saves the unlock and dispatches events only the first time, so a later restore of
    /// the same item fires no events again. Full ownership also sets the ad-removal flag and
    /// dispatches both the content and level events.
    /// </summary>
    void UnlockedFullVersion()
    {
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Messenger.DispatchEvent("EVENT_UNLOCK_CONTENT");
            Messenger.DispatchEvent("EVENT_UNLOCK_LEVEL");
        }
        InitBtns();
        if (shopType == IapShopType.All)
        { }
        else
            Close();
    }

    void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            Messenger.DispatchEvent("EVENT_UNLOCK_CONTENT");
        }
        InitBtns();
        if (shopType == IapShopType.All)
        { }
        else
            Close();
    }

    void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();
            Messenger.DispatchEvent("EVENT_UNLOCK_LEVEL");
        }
        InitBtns();
        if (shopType == IapShopType.All)
        { }
        else
            Close();
    }

    /// <summary>
    /// Sets only the plugin flag and refreshes the buttons. Unlike the other unlocks, it dispatches
    /// no event and never closes the popup.
    /// </summary>
    void UnlockNoAds()
    {
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();
    }
    #endregion


    /// <summary>
    /// Removing a handler that was never added does nothing in C#, so both removals work even if no
    /// video was started.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveIapListener();
        RemoveAllVideoListeners();
    }
}
