/*
 * Abstract base for UI elements that can be locked behind a purchase or an ad. InitLock stores the
 * item's identity, asks IapManagerBase about rights, and, if there are none, adds an overlay child
 * named by lockName. That overlay is found by name to move, scale or remove it. UnLock destroys
 * the overlay, records rights and raises OnUnlock. Subclasses write the static curClickedType and
 * curClickedItemIdx on each click, so RewardShowed unlocks only the last clicked item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class ClickHandle : MonoBehaviour {

    protected ItemType type;
    /// <summary>
    /// Stays -100 until InitLock assigns a real index.
    /// </summary>
    protected int itemIdx = -100;
    protected bool isDecoration;
    protected LockType lockType;

    /// <summary>
    /// The child name that ShowLock gives the overlay, and that SetLockPostion, SetLockScale and
    /// UnLock look up with Find.
    /// </summary>
    protected static string lockName = "[LOCK]";

    public UnityAction<GameObject> OnUnlock;
    public UnityAction<GameObject> OnClick;

    public bool clicked;
    public Transform popCanvas;
    protected string adsFailHint = "Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.";


    /// <summary>
    /// Static, so there is one value shared by every handle; the most recent click overwrites it.
    /// </summary>
    protected static int curClickedItemIdx = -100;
    protected static ItemType curClickedType;

    /// <summary>
    /// Static and shared, and overwritten by each ShowLock call.
    /// </summary>
    public static GameObject lockPrefab;

    public void AddEventHandle()
    {
    }

    public void RemoveEventHandle()
    {
    }

    protected virtual void Start()
    {
        Debug.Log("ClickHandle::Start");
        // Every live handle subscribes here, so a single purchase-success event unlocks all of
        // them, each for its own type and index.
        IapManagerBase.instance.onPurchaseItemsSuccess += OnPurchaseItemSuccess;
    }

    protected void OnDestroy()
    {
        Debug.Log("ClickHandle::OnDestroy");
        // Must mirror the subscription in Start; otherwise the event keeps calling a destroyed
        // handle.
        IapManagerBase.instance.onPurchaseItemsSuccess -= OnPurchaseItemSuccess;
    }

    /// <summary>
    /// Returns true when the item lacks rights and a lock overlay was added, and false when it is
    /// already unlocked.
    /// </summary>
    public bool InitLock(ItemType type, int itemIdx, bool isDeco = false, LockType lockType = LockType.eVideoLock)
    {
        this.type = type;
        this.itemIdx = itemIdx;
        this.isDecoration = isDeco;
        this.lockType = lockType;

        bool rights = IapManagerBase.instance.CheckRights(type, itemIdx);
        if (!rights)
        {
            ShowLock(isDeco);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses the decoration or the normal lock prefab and anchors it 10 units above centre.
    /// Unlike the string overload, it leaves any existing overlay in place.
    /// </summary>
    protected virtual void ShowLock(bool isDeco = false)
    {
        if (isDeco)
        {
            lockPrefab = Resources.Load<GameObject>("Prefabs/LockDeco");
        }
        else
        {
            lockPrefab = Resources.Load<GameObject>("Prefabs/Lock");
        }

        RectTransform rectTransform = Instantiate(lockPrefab).GetComponent<RectTransform>();
        rectTransform.name = lockName;
        // SetParent keeps the world transform, so the scale is reset to one afterwards to match
        // this element.
        rectTransform.SetParent(transform);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition = new Vector2(0, 10);
    }

    /// <summary>
    /// Replaces any existing overlay with the prefab at the given Resources path. It keeps the
    /// prefab's own anchored position and clears the static reference afterwards.
    /// </summary>
    public virtual void ShowLock(string lockPrfab)
    {
        Transform lockTF = transform.Find(lockName);
        if (lockTF != null)
        {
            // Destroy takes effect at the end of the frame, so until then the old and new overlays
            // share the same name.
            GameObject.Destroy(lockTF.gameObject);
        }

        lockPrefab = Resources.Load<GameObject>(lockPrfab);
        RectTransform rectTransform = Instantiate(lockPrefab).GetComponent<RectTransform>();
        rectTransform.name = lockName;
        rectTransform.SetParent(transform);
        rectTransform.localScale = Vector3.one;
        lockPrefab = null;
    }

    /// <summary>
    /// Does nothing when no overlay child exists.
    /// </summary>
    public virtual void SetLockPostion(Vector3 pos)
    {
        Transform lockTF = transform.Find(lockName);
        if (lockTF != null)
        {
            lockTF.GetComponent<RectTransform>().anchoredPosition = pos;
        }
    }

    public void SetLockScale(Vector3 scale)
    {
        Transform lockTF = transform.Find(lockName);
        if (lockTF != null)
        {
            lockTF.transform.localScale = scale;
        }
    }

    public virtual void PurchaseItemSuccess()
    {
        Debug.Log(name + "::PurchaseItemSuccess");
        UnLock();
    }

    /// <summary>
    /// The ad details are ignored. The unlock happens only when this handle's type and index match
    /// the last click, and the pending click is then replayed once.
    /// </summary>
    public virtual void RewardShowed(string adName, int amount, bool isSkipped)
    {
        Debug.Log(name + "::RewardShowed");
        if (type == curClickedType && itemIdx == curClickedItemIdx)
        {
            Debug.Log(name + "::UnLock");
            UnLock();
            if (OnClick != null && clicked)
            {
                // Cleared before invoking, so a later matching reward does not replay the click
                // again.
                clicked = false;
                OnClick(gameObject);
            }
        }
    }

    public void OnPurchaseItemSuccess()
    {
        UnLock();
    }

    protected void PlayUnlockParticles(Transform parent, Vector3 pos)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Particle/Prefab/Dec"));
        // Assigning parent directly keeps world position; localPosition then places the effect
        // relative to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = pos;
        go.GetComponent<Particle2DSystem>().Play();
    }

    protected void PlayUnlockSceneParticles(Transform parent, Vector3 pos)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Particle/LevelFinish/DressParticle"));
        go.transform.parent = parent;
        go.transform.localPosition = pos;
        go.GetComponent<ParticleSystem>().Play();
    }

    public virtual void UnLock()
    {
        Debug.Log(name + "::UnLock2");
        Transform lockTF = transform.Find(lockName);
        if (lockTF != null)
        {
            Debug.Log(name + "::UnLock3");
            Destroy(lockTF.gameObject);
        }

        // Rights are stored with this handle's lockType, which InitLock sets and which defaults to
        // eVideoLock.
        IapManagerBase.instance.SetRights(type, itemIdx, lockType);

        if (OnUnlock != null)
        {
            OnUnlock(gameObject);
        }
    }
}
