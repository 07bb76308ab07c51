/*
 * Runs one yes/no confirmation popup: CreateAlert builds it from a Resources prefab under the root
 * Canvas. Show fades in the mask and scales in the panel. The first button click locks the popup,
 * animates it out, and after the mask fade reports the choice to every subscribed callback before
 * destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ConfirmPopUpController : MonoBehaviour {

	public static ConfirmPopUpController instance;

	public Image mask;

	public RectTransform container;

	public Text txtInfo;

	public event Action<bool> OnCallBack;

	bool m_result;

	/// <summary>
	/// The mask starts fully transparent and the panel at zero scale, so nothing shows until Show
	/// animates them in.
	/// </summary>
	void Awake(){
		instance = this;
		Color color = mask.color;
		color.a = 0;
		mask.color = color;
		container.localScale = Vector3.zero;
	}

	public void Show(string info, Action<bool> callBack) {
		if(!string.IsNullOrEmpty(info))
			txtInfo.text = info;

		Messenger.DispatchEvent (GameManager.EVENT_POPUP);

		container.localScale = Vector3.zero;
		// Callbacks are added, not replaced, so each Show call adds one more listener until Close
		// clears them all.
		OnCallBack += callBack;
		mask.DOFade (0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0.5f, true);
        container.DOScale (Vector3.one, 0.7f).SetEase (Ease.OutQuart).SetDelay (0.5f);
	}

	public void OnClickYES() {
		// Close sets enabled to false, so a second click during the closing animation is ignored.
		if (enabled) {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
            m_result = true;
			Close();
		}
	}

	public void OnClickNO() {
		if (enabled) {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));

            m_result = false;
			Close();
		}
	}

    void Close() {
        enabled = false;
        var btns = GetComponentsInChildren<Button>();
        foreach (var item in btns) {
            item.enabled = false;
        }
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close"));
        transform.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
        });
        // The callback fires only when the mask fade ends, about 1.3 seconds after the click (1
        // second delay plus 0.3 seconds of fade).
        mask.DOFade(0, 0.3f).SetDelay(1f).OnComplete(() => {
            if (OnCallBack != null)
                OnCallBack(m_result);
            OnCallBack = null;
            Destroy(gameObject);
        });
    }

	public static ConfirmPopUpController CreateAlert(){
		RectTransform template = Resources.Load<RectTransform>("ConfirmPopUp");
		if (template){
			RectTransform instance = GameObject.Instantiate<RectTransform>(template);

			// Parents under the root object named Canvas, resetting scale and position that
			// parenting may change.
			instance.SetParent(GameObject.Find("/Canvas").transform);
			instance.localScale = Vector3.one;
			instance.localPosition = Vector3.zero;
			return instance.GetComponent<ConfirmPopUpController>();
		}
		// Null when the ConfirmPopUp prefab cannot be loaded.
		return null;
	}

	void OnDestroy(){
		instance = null;
	}
}
