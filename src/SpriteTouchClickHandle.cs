/*
 * Connects a SpriteTouch on the same object to ClickHandle's locking logic. Touch-down and click
 * first record the item in ClickHandle's static current type and index, then ask IapManagerBase
 * whether it is owned. Owned items pass the event on to listeners. Locked ones open the mini
 * store, or a rewarded interstitial when a decoration is clicked. The lock overlay is a child
 * named lockName that ShowLock rebuilds from a prefab path.
 */
using UnityEngine;

public class SpriteTouchClickHandle : ClickHandle {

    SpriteTouch spriteTouch;
    public UnityEngine.Events.UnityAction<GameObject> onTouchDown;
    public UnityEngine.Events.UnityAction<GameObject> onTouchUp;

    void Awake()
    {

    }
	// Use this for initialization
	protected override void Start () {
        base.Start();
        // Without a SpriteTouch no listeners are attached, and the handle never reacts to input.
        spriteTouch = this.transform.GetComponent<SpriteTouch>();
        if (spriteTouch != null)
        {
            spriteTouch.onDown.AddListener(TouchDown);
            spriteTouch.onUp.AddListener(TouchUp);
            spriteTouch.onClick.AddListener(Click);
        }
	}
	
    /// <summary>
    /// Left empty, so the boolean form draws no lock on sprite items.
    /// </summary>
    protected override void ShowLock(bool isDeco = false)
    {
    }

    public override void ShowLock(string lockPrfab)
    {
        // An earlier overlay is removed first, so repeated calls don't stack overlays.
        Transform lockTrans = this.transform.Find(lockName);
        if (lockTrans != null)
        {
            Destroy(lockTrans.gameObject);
        }

        ClickHandle.lockPrefab = Resources.Load<GameObject>(lockPrfab);
        var obj = GameObject.Instantiate(ClickHandle.lockPrefab);
        var trans = obj.transform;
        trans.name = lockName;
        trans.SetParent(this.transform);
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
        //不删除 不会去加载
        ClickHandle.lockPrefab = null;
    }

    public override void SetLockPostion(Vector3 pos)
    {
        Transform lockTransform = this.transform.Find(lockName);
        if (lockTransform != null)
        {
            lockTransform.transform.localPosition = pos;
        }
    }

    private void Click()
    {
        ClickHandle.curClickedType = this.type;
        ClickHandle.curClickedItemIdx = itemIdx;
        if (!IapManagerBase.instance.CheckRights(this.type, itemIdx))
        {
            if (popCanvas != null)
            {
                if (isDecoration)
                {
                    // The item unlocks only when the ad callback reports true; a false result
                    // leaves it locked.
                    PluginManager.Instance.ShowInterstitialRewardAd((bool flag) =>
                    {
                        if (flag)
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
        else
        {
            if (OnClick != null)
            {
                OnClick(gameObject);
            }
        }
    }

    private void TouchUp()
    {
        if (onTouchUp != null)
        {
            onTouchUp(gameObject);
        }
    }

    private void TouchDown()
    {
        ClickHandle.curClickedType = this.type;
        ClickHandle.curClickedItemIdx = itemIdx;
        if (!IapManagerBase.instance.CheckRights(this.type, itemIdx))
        {
            if (popCanvas != null)
            {
                // Unlike Click, touch-down opens the mini store for decorations too, passing
                // isDecoration along.
                UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
            }
        }
        else
        {
            if (onTouchDown != null)
            {
                onTouchDown(gameObject);
            }
        }
    }

}
