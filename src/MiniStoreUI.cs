/*
 * Small store popup that either hands over to the full store or offers a rewarded ad. The
 * main-shop button plays the out animation and, half a second later, spawns the MainStore prefab
 * under the same parent and destroys itself. The free button, hidden by Awake, goes through the ad
 * plugin and the attached ClickHandle. Like the full store, it sets StoreUI.showing in Start and
 * clears it in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniStoreUI : StoreUI
{
    Button mainShopBtn;
    Button getitFreeBtn;

    void Awake()
    {
        mainShopBtn = transform.Find("Container/BtnMainShop").GetComponent<Button>();
        getitFreeBtn = transform.Find("Container/BtnGetitFree").GetComponent<Button>();
        mainShopBtn.onClick.AddListener(OnMainShopBtn);
        getitFreeBtn.onClick.AddListener(OnGetitFreeBtn);

        getitFreeBtn.gameObject.SetActive(false);

    }

    /// <summary>
    /// Loaded on first use and shared by every mini store, so later hand-overs skip Resources.Load.
    /// </summary>
    private static GameObject shoppingPrefab;
    void Start()
    {
        Init();
        animator.SetTrigger("in");
        StoreUI.showing = true;
    }


    private void OnMainShopBtn()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
        // One tap replaces the mini store; a second one before it is gone does nothing.
        mainShopBtn.onClick.RemoveListener(OnMainShopBtn);
        animator.SetTrigger("out");

        ScheduleManager.Schedule(() =>
        {
            if (shoppingPrefab == null)
            {
                shoppingPrefab = Resources.Load<GameObject>("Prefabs/MainStore");
            }
            GameObject tmpStoreUI = Object.Instantiate(shoppingPrefab);
            tmpStoreUI.transform.SetParent(transform.parent);
            tmpStoreUI.transform.localScale = Vector3.one;
            // Offsets of 2000 on each side stretch the new store's rect well past its parent,
            // measured from its anchors.
            tmpStoreUI.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
            tmpStoreUI.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);

            MainStoreUI tmpStoreUIComponent = tmpStoreUI.GetComponent<MainStoreUI>();
            if (tmpStoreUIComponent == null)
            {
                tmpStoreUI.AddComponent<MainStoreUI>();
            }
            // Dragging is turned back on here, and the new store's own Init turns it off again
            // when its Start runs.
            DragAndScale.usefull = true;
            Destroy(this.gameObject);
        }, 0.5f);
    }

    private void OnGetitFreeBtn()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
        bool isReady = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null);

        if (isReady)
        {
            DragAndScale.usefull = true;
            if (clickHandle != null)
            {
                clickHandle.AddEventHandle();
            }
        }
    }

    public void ShowDecoBtn()
    {
        // Takes effect only if called before Start, because Init reads showDeco once to swap the
        // tools button for the deco button.
        showDeco = true;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        StoreUI.showing = false;
    }
}
