/*
 * Adds a press animation, a click sound and touch events to a UI element, honouring any Button or
 * Toggle on the target. Start resolves the target and caches those controls. The pointer handlers
 * then check CheckEnable before acting. The press handler fires onTouchDown and runs Anim; the
 * click handler fires onTouchClick. The sound plays on press when downPlaySound is set and on
 * click otherwise, so one press-and-click plays it once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// 按钮点击缩放动画
/// </summary>
[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler,IPointerClickHandler {
    /// <summary>
    /// When left empty, Start falls back to this object's own transform.
    /// </summary>
    public Transform target;
    public bool onlyScale = false;
    /// <summary>
    /// 调用这个方法的时候 Button不能被禁用
    /// </summary>
    private Button m_btn;
    private Toggle m_Toggle;

    /// <summary>
    /// 按下和点击事件
    /// </summary>
    public UnityEvent onTouchDown;
    public UnityEvent onTouchClick;

    /// <summary>
    /// 按下播放声音
    /// </summary>
    public bool downPlaySound = false;

    /// <summary>
    /// 动画渐变值
    /// </summary>
    public float changeScale = 0.14f;

    /// <summary>
    /// 动画时长
    /// </summary>
    public float during = 0.5f;

    /// <summary>
    /// 是否有动画
    /// </summary>
    public bool animable = true;

    /// <summary>
    /// 基础缩放值
    /// </summary>
    public Vector3 baseScale = Vector3.one;

    public string clickSound2 = "button_common";

    void Start() {
        if (!target) {
            target = this.transform;
        }
        // Either control may be missing; CheckEnable treats a null one as no restriction.
        m_btn = target.GetComponent<Button>();
        m_Toggle = target.GetComponent<Toggle>();
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (CheckEnable()) {
            // The event fires before the animation starts, and only when CheckEnable passes.
            onTouchDown.Invoke();
            if (animable)
                Anim();
            if (downPlaySound) {
                if (!string.IsNullOrEmpty(clickSound2))
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath(clickSound2));
            }
        }
    }
    public void OnPointerClick(PointerEventData eventData) {
        if(CheckEnable()) {
            // The sound plays here only if it was not already played on pointer down.
            if (!downPlaySound) {
                if (!string.IsNullOrEmpty(clickSound2))
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath(clickSound2));
            }
            onTouchClick.Invoke();
        }
    }


    /// <summary>
    /// Returns false if this component is disabled, or if a cached Toggle or Button is
    /// non-interactable or disabled.
    /// </summary>
    bool CheckEnable() {
        if (!this.enabled) {
            return false;
        }
        if (m_Toggle != null && (!m_Toggle.IsInteractable() || !m_Toggle.enabled)) {
            return false;
        }
        if (m_btn != null && (!m_btn.IsInteractable() || !m_btn.enabled)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 第一个时长,第二个时长
    /// </summary>
    public void Anim() {
        // In scale-only mode the target grows to baseScale·(1+changeScale) over half of during,
        // then returns over the other half. With the defaults (base 1, change 0.14, during 0.5),
        // it goes to 1.14 in 0.25 s and back to 1 in 0.25 s.
        if (onlyScale) {
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(target.DOScale(baseScale * (1 + changeScale), during * 1 / 2));//缩放
            mySequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during * 1 / 2));
            mySequence.Play();
        } else {
            Sequence mySequence = DOTween.Sequence();
            // When x and y share a sign, the target is squashed: x grows while y shrinks, then the
            // reverse, each over during/4. A mirrored base with opposite signs, or with a zero
            // axis, takes the other branch and shrinks then grows both axes.
            if (baseScale.x * baseScale.y > 0) {
                mySequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, 1), during * 1 / 4));//缩放
                mySequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1), during * 1 / 4));
            } else {
                mySequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1), during * 1 / 4));//缩放
                mySequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1), during * 1 / 4));

            }
            // The final return to base takes during/3, so the squash path lasts 5/6 of during in
            // total, about 0.42 s with the default 0.5.
            mySequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during * 1 / 3));
            mySequence.Play();
        }

    }    

}
