/*
 * Rate-us popup: the rate button saves the rated flag, opens the rating through the plugin and
 * closes; the why button opens a second popup and shrinks this one away.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopUp : BasePopUp {
	public Image bg;
	public Image btnRateus;
	public Image btnNotNow;
	public Image btnClose;
	public Transform canvas;

	protected override IEnumerator Start(){
		yield return new WaitForEndOfFrame();
	}

	protected override void OnStart ()
	{
	}

	protected override void  OnShow ()
	{
	}

	public void OnClickRateUs(){
    		// Clicks are ignored while this component is disabled.
    		if (this.enabled)
    		{
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3"), 1.0f, 0f, true);
			UnlockManager.instance.SaveRateused();
			PluginManager.Instance.internalSDk.rateUs();
      			Close();
    		}
	}

	public override void Close(){
    base.Close();
	}

	public void OnClickWhy(){
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3"), 1.0f, 0f, true);
		UIManager.ShowRateus2(canvas);
		// Shrinks Container to zero over half a second, then destroys the whole popup object
		// rather than going through Close.
		transform.Find ("Container").DOScale (0, 0.5f).SetEase (Ease.InBack)
		         .OnComplete (
			() => {
				Destroy(gameObject);
			}
		);
	}
}
