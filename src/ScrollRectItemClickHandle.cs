/*
 * Handles an item driven by a Toggle. When the Toggle turns on, it records the clicked type and
 * index and fires OnClick. If IapManagerBase.instance.CheckRights then fails, it either shows a
 * rewarded ad for decorations or opens the mini store. UnLock adds particles and a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollRectItemClickHandle : ClickHandle
{

    Toggle toggle;

    private void Awake()
    {
        toggle = transform.GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(OnToggleClick);
        }
    }

    public override void UnLock()
    {
        base.UnLock();
        // Particles play half the rect height below the transform's position.
        float h = gameObject.GetComponent<RectTransform>().rect.height/2;
        PlayUnlockParticles(gameObject.transform, new Vector3(0, -h, 0));
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("tap2"));
    }

    void OnToggleClick(bool isOn)
    {
        // Turning the toggle off does nothing.
        if (isOn)
        {
            curClickedType = type;
            curClickedItemIdx = itemIdx;

            if (OnClick != null)
            {
                OnClick(gameObject);
            }

            if ( !IapManagerBase.instance.CheckRights(type, itemIdx))
            {
                if (popCanvas != null)
                {
                    if (isDecoration == true)
                    {
                        // UnLock runs only if the ad reports success.
                        PluginManager.Instance.ShowInterstitialRewardAd((success)=> {

                            if (success)
                            {
                                UnLock();
                            }
                        });
                    }
                    else
                    {
                        UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
                    }
                }
            }
        }
    }
}
