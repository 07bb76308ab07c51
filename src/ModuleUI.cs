/*
 * Gates a scene behind a shop lock before starting its game. Start instantiates the ShopLock
 * prefab and asks a ButtonClickHandle to lock it, at the index that shopSort gives for sceneName.
 * If the lock applies, the map button shows, the screen is locked briefly, and a scheduled click
 * on the lock follows. Otherwise, or once the handle reports a click or unlock, OnBtnClick hides
 * the lock and starts the game.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModuleUI : MonoBehaviour
{
    public RectTransform handTip;
    public string sceneName;
    /// <summary>
    /// One-based order of each scene's shop item. InitLock subtracts one, so "Graffiti" maps to
    /// index 2. A sceneName that is not a key here makes the lookup throw.
    /// </summary>
    private Dictionary<string, int> shopSort = new Dictionary<string, int>
    {
        {"MakeUp", 1},
        {"DressUp", 2},
        {"Graffiti", 3},
        {"Trainning", 4}
    };
    Sequence m_HandTipQue;

    public BaseLayer game;
    public GameObject btnMap;
    GameObject shopLock;

    void Start()
    {
        if (InitLock(sceneName))
        {
            btnMap.SetActive(true);
            UIManager.instance.LockScreen(-1);
            // The screen lock is released only inside this delayed callback, just before the click
            // is simulated on the lock.
            ScheduleManager.Schedule(delegate()
            {
                UIManager.instance.UnlockScreen();
                shopLock.GetComponent<ButtonClickHandle>().Click();
            }, 1, false, 1.0f);
        }else{
            OnBtnClick(null);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    protected bool InitLock(string name)
    {
        shopLock = Instantiate(Resources.Load<GameObject>("Prefabs/ShopLock"));
        return lockItem(shopLock, ItemType.eShop, shopSort[name] - 1);
    }

    public void OnUnlock(GameObject go)
    {
        OnBtnClick(null);
    }

    /// <summary>
    /// Returns true only when the handle reports the item as locked. Both its click and unlock
    /// callbacks end in OnBtnClick, so either one starts the game.
    /// </summary>
    bool lockItem(GameObject go, ItemType type, int idx)
    {
        ButtonClickHandle handle = go.transform.GetComponent<ButtonClickHandle>();
        if (handle == null)
        {
            handle = go.AddComponent<ButtonClickHandle>();
        }
        Transform trans = GameObject.Find("CanvasLock").transform;
        handle.popCanvas = trans.transform;
        handle.OnClick = new UnityAction<GameObject>(OnBtnClick);
        handle.OnUnlock = new UnityAction<GameObject>(OnUnlock);
        if (handle.InitLock(type, idx, false, LockType.eVideoLock))
        {
            handle.ShowLock("Prefabs/SceneLock");
            // The offsets are zeroed after reparenting, which stretches the lock over the whole
            // "CanvasLock" rectangle.
            go.transform.parent = trans;
            go.transform.localScale = Vector3.one;
            go.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnBtnClick(GameObject go)
    {
        btnMap.SetActive(false);
        // A zero-length fade makes the lock image transparent at once. The object itself is only
        // deactivated by the scheduled callback.
        shopLock.GetComponent<Image>().DOFade(0, 0);
        ScheduleManager.Schedule(delegate()
        {
            shopLock.SetActive(false);
        }, 1, false, 1.0f);
        game.UnlockGame();
        game.StartGame();
    }
}
