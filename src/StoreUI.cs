/*
 * Shared base for store popups. Init, called from a subclass's Start, looks up the container
 * buttons and wires them to IapManagerBase purchases. It also disables DragAndScale while the
 * store is open and subscribes to purchase, restore and ad-reward events, which OnDestroy removes
 * again. A successful purchase or restore closes the store with a scale-down tween. A finished
 * reward ad is forwarded to clickHandle before the store is destroyed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StoreUI : MonoBehaviour {

    Button closeBtn;
    Button restoreBtn;
    Button buyFullBtn;
    protected Button buyFoodBtn;
    protected Button buyDecoBtn;

    /// <summary>
    /// Read only inside Init, so it must be set before Init runs to show the deco button in place
    /// of the tools button.
    /// </summary>
    protected bool showDeco = false;

    protected Animator animator;


    /// <summary>
    /// Static, so one flag is shared by every store instance; the subclasses set it in Start and
    /// clear it in OnDestroy.
    /// </summary>
    public static bool showing;

    public ClickHandle clickHandle;

    protected void Init()
    {
        closeBtn = transform.Find("Container/BtnClose").GetComponent<Button>();
        restoreBtn = transform.Find("Container/BtnRestore").GetComponent<Button>();
        buyFullBtn = transform.Find("Container/BtnBuyFull").GetComponent<Button>();
        buyFoodBtn = transform.Find("Container/BtnBuyTools").GetComponent<Button>();
        buyDecoBtn = transform.Find("Container/BtnBuyDeco").GetComponent<Button>();

        closeBtn.onClick.AddListener(OnCloseBtn);
        restoreBtn.onClick.AddListener(OnRestoreBtn);
        buyFullBtn.onClick.AddListener(OnBuyFullBtn);
        buyFoodBtn.onClick.AddListener(OnBuyFoodsBtn);
        buyDecoBtn.onClick.AddListener(OnBuyDecoBtn);

        animator = GetComponent<Animator>();
        DragAndScale.usefull = false;

        AudioManager.Instance.PlaySoundEffect(string.Empty);
        if (showDeco)
        {
            buyFoodBtn.gameObject.SetActive(false);
            buyDecoBtn.gameObject.SetActive(true);
        }

        // Each subscription here has a matching removal in OnDestroy. A subclass that overrides
        // OnDestroy must call the base version to keep that pairing.
        IapManagerBase.instance.onPurchaseItemsSuccess += OnPurchaseItemSuccess;
        IapManagerBase.instance.onRestoreSuccess += OnRestoreSuccess;
        IapManagerBase.instance.onRestoreQuerySuccess += OnRestoreQuerySuccess;
        PluginManager.Instance.OnAdsRewardHandler += OnRewardShowed;

        // Restore is wired above but hidden, so OnRestoreBtn runs only if something shows the
        // button again.
        restoreBtn.gameObject.SetActive(false);
    }

    protected void Close()
    {
        animator.SetTrigger("out");
        // The tween and delayed Destroy run only for an active object; an inactive store is left
        // in place, though dragging is still re-enabled.
        if (gameObject != null && gameObject.activeSelf)
        {
            transform.Find("Container").DOScale(0, 0.5f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                Destroy(this.gameObject);
            });
        }
        DragAndScale.usefull = true;
    }

    private void OnCloseBtn()
    {
        //交互声音
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("menu close.mp3"));
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close"));
        Close();
    }

    private void OnRestoreBtn()
    {
        Debug.Log("restore");
        IapManagerBase.instance.Restore();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    }

    private void OnBuyFullBtn()
    {
        Debug.Log("OnBuyFullBtn");
        IapManagerBase.instance.BuyAll();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    }

    private void OnBuyFoodsBtn()
    {
        Debug.Log("OnBuyFoodsBtn");
        IapManagerBase.instance.BuyFoods();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    }

    private void OnBuyDecoBtn()
    {
        Debug.Log("OnBuyDecoBtn");
        IapManagerBase.instance.BuyItems();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    }

    public virtual void OnPurchaseItemSuccess()
    {
        Debug.Log("StoreUI::OnPurchaseItemSuccess");
        Close();
    }

    public virtual void OnRestoreSuccess()
    {
        Close();
    }

    public virtual void OnRestoreQuerySuccess()
    {
        Close();
    }

    public virtual void OnRewardShowed(string adName, int amount, bool isSkipped)
    {
        Debug.Log("StoreUI::OnRewardShowed: " + clickHandle);

        clickHandle.RewardShowed(adName, amount, isSkipped);

        // Detaching takes the store out of its parent's children at once, while Destroy takes
        // effect only at the end of the frame.
        this.gameObject.transform.parent = null;
        Destroy(gameObject);
    }

    protected virtual void OnDestroy()
    {
        IapManagerBase.instance.onPurchaseItemsSuccess -= OnPurchaseItemSuccess;
        IapManagerBase.instance.onRestoreSuccess -= OnRestoreSuccess;
        IapManagerBase.instance.onRestoreQuerySuccess -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnAdsRewardHandler -= OnRewardShowed;
    }
}
