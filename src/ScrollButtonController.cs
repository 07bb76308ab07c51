/*
 * Scrolls a ScrollRect by a fixed normalized step each time the Button on the same GameObject is
 * clicked. Start registers the click handler. Each click plays a sound, then picks one axis from
 * direction and tweens it over 0.4 seconds, but only if the position is not already at the end
 * that direction moves toward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollButtonController : MonoBehaviour
{
    public enum Direction { UpBtn, DownBtn, RightBtn, LeftBtn }
    public ScrollRect scrollRect;
    public Direction direction;
    public float disY;
    public float disX;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClickBtn);
    }

    private void OnClickBtn()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common", true), 1.0f, 0, true);
        // The sound plays before this check, so a click still makes a sound when scrollRect is
        // unassigned or disabled.
        if (scrollRect && scrollRect.enabled)
        {
            if (direction == Direction.UpBtn)
            {
                // Only the starting position is checked and the target is not clamped here: 0.1 -
                // disY 0.3 targets -0.2.
                if (scrollRect.verticalNormalizedPosition > 0)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition - disY, 0.4f);
                }
            }
            else if (direction == Direction.DownBtn)
            {
                if (scrollRect.verticalNormalizedPosition < 1)
                {
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition + disY, 0.4f);
                }
            }
            else if (direction == Direction.RightBtn)
            {
                // Right and Down add their step while Left and Up subtract it; for example, 0.2 +
                // disX 0.25 gives 0.45.
                if (scrollRect.horizontalNormalizedPosition < 1)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition + disX, 0.4f);
                }
            }
            else if (direction == Direction.LeftBtn)
            {
                if (scrollRect.horizontalNormalizedPosition > 0)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition - disX, 0.4f);
                }
            }
        }
    }
}
