/*
 * A popup for choosing the player's country. CreateAlert instantiates the Country prefab under the
 * PopCanvas-tagged object. Show hides the container, waits until m_loadCompelete is true, then
 * fades in the mask and scales the container up. OnCountrySelect stores the number after the first
 * underscore in the clicked object's name as RoleCountry in PlayerPrefs, dispatches UPDATE_COUNTRY
 * and closes. OnClickClose shrinks and fades the panel, invokes OnCallBack with true, destroys the
 * panel and sets GameManager.canDrag back to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//国家
public class CountryController : MonoBehaviour
{
    public static CountryController instance;

    public Image maskImg;
    public Transform container;
    /// <summary>
    /// Starts true, so the wait in ShowByWait passes on its first check unless the flag is set
    /// false before Show.
    /// </summary>
    private bool m_loadCompelete = true;
    /// <summary>
    /// Show adds to this event, and the close animation's completion invokes it with true.
    /// </summary>
    public event System.Action<bool> OnCallBack;
    public Image bgImg;
    public string bgPath;

    private void Awake()
    {

    }

    /// <summary>  
    /// 加载或替换本地图片  
    /// </summary>  
    /// <param name="url">图像URL地址</param>  
    public void LoadOrReplaceTexByUi(string url, System.Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    IEnumerator LoadTextureAndReplaceByUi(string url, System.Action<Sprite> callBack)
    {
        // The url is appended directly to ResManager.streamingAssetPath, so it must be a relative
        // path continuing from that base.
        using (WWW www = new WWW(ResManager.streamingAssetPath + url))
        {
            yield return www;
            if (www.isDone)
            {
                // A null or empty error string counts as success; any other error makes the
                // callback receive null instead of a sprite.
                if (www.error == null || www.error.Length == 0)
                {
                    Texture2D texture = www.textureNonReadable;
                    ///自动适应
                    texture.wrapMode = TextureWrapMode.Clamp;
                    if (callBack != null)
                    {
                        // The sprite covers the whole texture with a centred pivot; for example, a
                        // 512x256 image gives Rect(0, 0, 512, 256) and pivot (0.5, 0.5).
                        callBack(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f));
                    }
                    texture.name = url;
                }
                else
                {
                    if (callBack != null)
                    {
                        callBack(null);
                    }
                }
            }
        }
    }

    public void Show(System.Action<bool> callBack = null)
    {
        // Zeroing the scale first keeps the panel invisible while ShowByWait waits for loading.
        this.container.localScale = Vector3.zero;
        StartCoroutine(ShowByWait(callBack));
    }

    private IEnumerator ShowByWait(System.Action<bool> callBack = null)
    {
        yield return new WaitUntil(() =>
        {
            return this.m_loadCompelete;
        });
        this.maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true), 1, 0, true);
        // Scales to 0.9 over 0.7 s after a 0.1 s delay. OnClickClose acts only while enabled is
        // true, and this completion callback sets it, so the panel can be closed once it has
        // opened.
        this.container.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            this.enabled = true;
            GameManager.Instance.canDrag = false;
        });
        // Called once the panel has closed (OnClickClose).
        this.OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        // enabled guards the close: setting it false at once makes repeated clicks during the
        // close animation do nothing.
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("menu close.mp3", true), 1, 0, true);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close", true), 1, 0, true);
            this.container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            // The fade starts at 0.3 s and ends at 0.6 s, after the 0.5 s scale-down, so the
            // callbacks and Destroy run once the panel has shrunk.
            this.maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                if (this.OnCallBack != null)
                    this.OnCallBack(true);
                Destroy(this.gameObject);
                GameManager.Instance.canDrag = true;
            });
        }
    }

    public static CountryController CreateAlert()
    {
        // Returns null when the prefab cannot be loaded from Resources.
        RectTransform prefab = Resources.Load<RectTransform>("Prefabs/RoleInfo/Country");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            // SetParent keeps the world position by default, so scale and local position are reset
            // afterwards to centre the popup on the canvas.
            rect.SetParent(GameObject.FindGameObjectWithTag("PopCanvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<CountryController>();
        }
        return null;
    }

    public void OnCountrySelect(GameObject obj)
    {
        // Takes the text after the first underscore; for example, "Country_3" gives "3", which is
        // stored as 3. With no underscore, IndexOf returns -1 and the whole name is parsed, and
        // int.Parse throws on non-digit text.
        string name = obj.name.Substring(obj.name.IndexOf("_") + 1);
        PlayerPrefs.SetInt("RoleCountry", int.Parse(name));
        Messenger.DispatchEvent("UPDATE_COUNTRY");
        this.OnClickClose();
    }
}
