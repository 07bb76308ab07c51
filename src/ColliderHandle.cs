/*
 * Applies the same rights check as ButtonClickHandle, without the ad path or the reopen guard. A
 * click on the attached Button runs OnShovelCollide, which opens the mini store for a locked item
 * when popCanvas is set, and otherwise raises OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 碰撞器处理，使用Button的接口
/// </summary>
public class ColliderHandle : ClickHandle
{
    Button button;

    void Awake()
    {
    }

    protected override void Start()
    {
        base.Start();

        button = transform.GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(OnShovelCollide);
        }
    }

    void OnShovelCollide()
    {
        // Records this item in the shared statics so that a later RewardShowed unlocks it.
        curClickedType = type;
        curClickedItemIdx = itemIdx;

        bool rights = IapManagerBase.instance.CheckRights(type, itemIdx);
        if (!rights)
        {
            if (popCanvas != null)
            {
                UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
            }
        }
        else if (OnClick != null)
        {
            OnClick(gameObject);
        }
    }
}
