/*
 * Controls a popup that CreateAlert instantiates from a Resources prefab under the canvas tagged
 * PopCanvas. Show hides the container at scale zero and broadcasts an open message. After
 * m_loadCompelete is true, it fades in the mask and scales up the container, then enables the
 * component and blocks dragging. OnClickClose acts only while the component is enabled. It
 * reverses the animation, broadcasts close, calls the subscribers with true, destroys the popup
 * and allows dragging again. LoadOrReplaceTexByUi loads a texture separately and passes back a
 * Sprite, or null on error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VideoShowController : MonoBehaviour
{
    public static VideoShowController instance;
    public Image maskImg;
    public Transform container;
    public Image bgImg;
    public string bgPath;

    public event Action<bool> OnCallBack;

    /// <summary>
    /// Starts true, so with that value the wait in ShowByWait passes on its first check.
    /// </summary>
    private bool m_loadCompelete = true;

    void Awake()
    {
    }

    /// <summary>
    /// 加载图片并替换
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callBack"></param>
    public void LoadOrReplaceTexByUi(string url, Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    IEnumerator LoadTextureAndReplaceByUi(string url, Action<Sprite> callBack)
    {
        // url is relative and is appended to the streaming assets path.
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if ((www.error == null || www.error.Length == 0))
            {
                // assign texture
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                if (callBack != null)
                {
                    // The pivot is centred at 100 pixels per unit, so a 200x100 texture gives a
                    // 2x1-unit sprite.
                    callBack(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), (Vector2.one * 0.5f), 100));
                }
                tex.name = url;
                
            }
            else
            {
                if (callBack != null)
                {
                    // A failed load still calls back, with null, so callers must handle a missing
                    // sprite.
                    callBack(null);
                }
            }
        }
        // Runs after both branches, so the request is released whether or not loading succeeded.
        www.Dispose();
    }

    public void Show(Action<bool> callBack = null)
    {
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");

        container.localScale = Vector3.zero;
        StartCoroutine(ShowByWait(callBack));
    }

    private IEnumerator ShowByWait(Action<bool> callBack = null)
    {
        yield return new WaitUntil(delegate () { return this.m_loadCompelete == true; });
        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true), 1.0f, 0, true); 
        // Scales to 0.9 rather than 1 after a 0.1 s delay. Enabling the component here is what
        // lets OnClickClose proceed.
        container.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(delegate {
            enabled = true;
            GameManager.Instance.canDrag = false;
          
        });
        // Each Show call adds another subscription, and all of them are invoked on close.
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            // Disabling first makes repeat clicks during the close animation do nothing.
            enabled = false;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("menu close.mp3", true), 1.0f, 0, true);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close", true), 1.0f, 0, true);
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            // The mask fade runs from 0.3 s to 0.6 s, after the 0.5 s shrink. The popup is
            // destroyed only then.
            maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(delegate {
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                if (OnCallBack != null)
                    OnCallBack(true);
                Destroy(gameObject);
                GameManager.Instance.canDrag = true;
            });
        }
    }
    /// <summary>
    /// Returns null if the prefab is missing. A scene without a PopCanvas-tagged object makes the
    /// parenting step throw.
    /// </summary>
    public static VideoShowController CreateAlert()
    {
        RectTransform resource = Resources.Load<RectTransform>("Prefabs/VideoShow/VideoShow");
        if (resource)
        {
            RectTransform rectTransform = Instantiate<RectTransform>(resource);
            rectTransform.SetParent(UnityEngine.GameObject.FindGameObjectWithTag("PopCanvas").transform);
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            return rectTransform.GetComponent<VideoShowController>();
        }
        return null;
    }
}
