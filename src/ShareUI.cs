/*
 * Share dialog that finds its Facebook, save, Twitter and email buttons by child name in Awake,
 * wires each to a handler and hides the three social ones. The social handlers pass shareImgPath
 * to the share plugin, while save requests a permission and shows a toast from the reply. OnClose
 * locks input for a second while the panel shrinks, then asks UIManager to hide it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShareUI : MonoBehaviour
{
    public string shareImgPath;

    private Button backBtn;
    private Button facebookBtn;
    private Button msgBtn;
    private Button saveBtn;
    private Button twitterBtn;
    private Button emailBtn;
    /// <summary>
    /// Empty subject and body handed to the email share.
    /// </summary>
    private string lMsg = string.Empty;
    private string lSubject = string.Empty;
    public GameObject parentObj;

    private Animator animator;

    void Awake()
    {
        this.facebookBtn = this.transform.Find("BtnFaceBook").GetComponent<Button>();
        this.saveBtn = this.transform.Find("BtnSave").GetComponent<Button>();
        this.twitterBtn = this.transform.Find("BtnTwitter").GetComponent<Button>();
        this.emailBtn = this.transform.Find("BtnEmail").GetComponent<Button>();

        this.facebookBtn.onClick.AddListener(this.OnFaceBookBtn);
        this.saveBtn.onClick.AddListener(this.OnSaveBtn);
        this.twitterBtn.onClick.AddListener(this.OnTwitterBtn);
        this.emailBtn.onClick.AddListener(this.OnEmailBtn);

        this.animator = transform.GetComponent<Animator>();

        // Only the save button is left visible.
        this.facebookBtn.gameObject.SetActive(false);
        twitterBtn.gameObject.SetActive(false);
        emailBtn.gameObject.SetActive(false);
    }


    public void OnClose()
    {
        UIManager.instance.LockScreen(1f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close", true), 1f, 0f, true);
        transform.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            UIManager.instance.HideDialog(gameObject, null);
        });
    }

    /// <summary>
    /// Plays the hide trigger, locks input, and after 0.5 s deactivates the panel, sets
    /// DragAndScale.usefull and tells parentObj through SendMessage.
    /// </summary>
    private void OnBackBtn()
    {
        animator.SetTrigger("hide");
        UIManager.instance.LockScreen(1f);
        ScheduleManager.Schedule(delegate
        {
            this.gameObject.SetActive(false);
            DragAndScale.usefull = true;
            if (parentObj != null)
            {
                parentObj.SendMessage("OnShareClose");
            }
        }, 0.5f, false, 1f);
    }

    private void OnHomeBtn()
    {
    }

    private void OnFaceBookBtn()
    {
        PluginManager.Instance.sharePlugin.ShareToFacebook(string.Empty, shareImgPath);
    }

    private void OnMsgBtn()
    {
    }

    private void OnSaveBtn()
    {
        // The handler is set before the request so the plugin's reply reaches it; it replaces any
        // earlier handler.
        PluginManager.Instance.OnPermissionAction = (value, code) =>
        {
            // A refusal counts as failure only on Android; on other platforms every reply is
            // reported as saved.
            if (!value && Application.platform == RuntimePlatform.Android)
            {
                OnImageSaveFailed();
                return;
            }
            OnImageSaveSuccessed();
        };
        PluginManager.Instance.RequestPermission();
    }

    private void OnTwitterBtn()
    {
        PluginManager.Instance.sharePlugin.ShareToTwitter(String.Empty, shareImgPath);
    }

    private void OnEmailBtn()
    {
        PluginManager.Instance.sharePlugin.ShareToEmail(lSubject, lMsg, shareImgPath);
    }

    private void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.makeToast("Fail to save. This app does not have the access to your photos or videos.");
    }

    private void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.makeToast("图片已保存");
    }
}
