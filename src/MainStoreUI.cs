/*
 * Full store popup built on StoreUI. Awake hides the no-ads button. Start runs the shared Init and
 * raises the static StoreUI.showing flag. OnDestroy lowers that flag after the base class drops
 * its purchase and ad subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainStoreUI : StoreUI
{
    Button noADsBtn;

    void Awake()
    {
        noADsBtn = transform.Find("Container/BtnNoADs").GetComponent<Button>();
        noADsBtn.gameObject.SetActive(false);
        buyDecoBtn = transform.Find("Container/BtnBuyDeco").GetComponent<Button>();
    }

	// Use this for initialization
	void Start () {
        Init();
        StoreUI.showing = true;
	}

	
    private void OnNoADsBtn()
    {
        Debug.Log("OnNoADsBtn");
        IapManagerBase.instance.BuyADs();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StoreUI.showing = false;
    }
}
