/*
 * Handles a Button on an unlockable item. If the player already has rights, a click raises
 * OnClick. If the item is locked, it plays a rewarded interstitial ad for decorations, or opens
 * the mini store for other items. A one-second shopShowing flag keeps rapid taps from reopening
 * the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickHandle : ClickHandle
{
    Button button;
    bool shopShowing;

    void Awake()
    {
    }

    protected override void Start()
    {
        // base.Start subscribes to the purchase-success event and must still run in this override.
        base.Start();

        button = transform.GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(Click);
        }
    }

    public override void UnLock()
    {
        base.UnLock();
        // Adds scene particles at this element's centre and a congratulations sound on top of the
        // base unlock.
        PlayUnlockSceneParticles(transform, Vector3.zero);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("congratulations"), 1.0f, 0.0f, true);
    }

    public void Click()
    {
        // Recording the clicked item in the shared statics lets the base RewardShowed unlock only
        // this item.
        curClickedType = type;
        curClickedItemIdx = itemIdx;

        bool rights = IapManagerBase.instance.CheckRights(type, itemIdx);
        if (!rights)
        {
            if (popCanvas != null && !shopShowing)
            {
                if (isDecoration)
                {
                    // UnLock runs only if the ad callback reports true.
                    PluginManager.Instance.ShowInterstitialRewardAd((flag) => {
                        if (flag)
                            UnLock();
                    });
                }
                else
                {
                    UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
                }
                shopShowing = true;
                // Clears the guard one second later, after which a tap can open the prompt again.
                ScheduleManager.Schedule(() => { shopShowing = false; }, 1.0f);
            }
        }
        else if (OnClick != null)
        {
            OnClick(gameObject);
        }
    }
}
