/*
 * Side tool button that may be locked behind a purchase or a rewarded video. In Start, if lockType
 * is not None and UnlockManager reports the button locked, a lock Image is added as a child and
 * any Toggle is made non-interactive. Clicking while locked plays a sound and opens the video
 * popup or the purchase popup. A completed video unlock runs OnUnlock, which saves the unlock
 * time, removes the lock image and plays a particle and bounce. Once unlocked, the button fires
 * onClickEvent on click, or when its Toggle turns on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// UnlockManager reads this to decide which bulk purchase unlocks the button.
    /// </summary>
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;

    [Header("Unlock Setting")]
    public string id;
    public LockType lockType;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;
    public Vector2 lockImgPos;
    public float lockImgScale = 1;

    Toggle m_tg;
    /// <summary>
    /// The last toggle state seen, so OnToggleChange fires only on an off-to-on change.
    /// </summary>
    bool m_tg_default;
    Image m_lockImg;

    [Header("Call Funtions")]
    [SerializeField]
    UnityEngine.Events.UnityEvent m_onClick = new UnityEngine.Events.UnityEvent();

    public UnityEngine.Events.UnityEvent onClickEvent { get { return m_onClick; } }

    public enum LockType
    {
        None,
        Iap,
        Video,
    }

    void Start ()
    {
        m_tg = GetComponent<Toggle>();
        // Unity's Object-to-bool conversion is false when no Toggle component was found.
        if ((bool)m_tg)
        {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }

        if(lockType != LockType.None)
        {
            // Any type other than Iap, which here means Video, gets the ad sprite; OnPointerClick
            // compares this sprite to pick the popup.
            Sprite lockSprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;

            if (!UnlockManager.instance.GetSideIconUnlockStatus(this))
            {
                GameObject lockImg = new GameObject("lockImg");
                m_lockImg = lockImg.AddComponent<Image>();
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = lockSprite;
                m_lockImg.material = unlockMat;
                m_lockImg.rectTransform.SetParent(transform);
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                // SetNativeSize sizes the rect to the sprite, and the localScale set above then
                // scales that size.
                m_lockImg.SetNativeSize();
                if (m_tg) m_tg.interactable = false;
            }
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // A non-null m_lockImg is the locked state; Unlock sets it back to null.
        if (m_lockImg != null && lockType != LockType.None)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common"));
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
            {
                // A click ending a drag is ignored, so dragging across the icon does not open a
                // popup.
                if(!eventData.dragging)
                    ShowVideoAlert();
            }
            else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite)
            {
                if(!eventData.dragging)
                    ShowIapPopUp();
            }
        }
        else if (m_tg == null)
        {
            // With a Toggle, clicks reach onClickEvent through OnToggleChange instead, so the
            // event is not invoked here too.
            onClickEvent.Invoke();
        }
    }

    void ShowVideoAlert()
    {
        IapPopUp iapPop = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        iapPop.shopType = iapShopType;
        // Only the video path wires OnUnlock as a callback; ShowIapPopUp passes nothing from this
        // button.
        iapPop.SetVideoUnlockCallback(id, OnUnlock);
    }

    void ShowIapPopUp()
    {
        var iapPopup = Resources.Load<Transform>("IapPopUp");
        var popTransform = GameObject.Instantiate<Transform>(iapPopup);
        // The popup is parented under the object tagged Canvas, with local scale and position
        // reset to one and zero.
        popTransform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popTransform.localScale = Vector3.one;
        popTransform.localPosition = Vector3.zero;
    }

    void OnUnlock()
    {
        Unlock(true);
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        var go = GameObject.Instantiate<Transform>(Resources.Load<Transform>("IconParticle"));
        go.transform.SetParent(transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        Destroy(go.gameObject, 3f);
        // Bounce: the scale grows by 0.2 and returns over 0.2 s each, both targets read when the
        // sequence is built, e.g. 1 → 1.2 → 1.
        DOTween.Sequence()
            .Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f))
            .Append(transform.DOScale(transform.localScale.x, 0.2f))
            .Play()
            ;
    }

    public void Unlock(bool save = true)
    {
        // save=false removes the lock visuals without writing a new unlock time.
        if(save) UnlockManager.instance.SaveSideIconUnlock(this);
        if ((bool)m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
        }
        if ((bool)m_tg) m_tg.interactable = true;
        // Cleared explicitly because Destroy is deferred to the end of the frame; clicks are
        // treated as unlocked at once.
        m_lockImg = null;
    }

    void OnToggleChange(bool isOn)
    {
        // m_tg_default starts as the initial isOn, so only a change from off to on invokes the
        // event.
        if (isOn && m_tg_default != isOn)
        {
            onClickEvent.Invoke();
        }
        m_tg_default = isOn;
    }
}
