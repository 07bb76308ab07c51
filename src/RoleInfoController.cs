/*
 * A player profile popup. SetRoleInfo fills its texts, images and three skill bars from
 * PlayerPrefs and MainRole. Show dispatches MAP_WINDOW_OPEN, fills the panel, then animates it in
 * once m_loadCompelete is true. OnClickClose animates it out, dispatches MAP_WINDOW_CLOSE, invokes
 * OnCallBack and destroys it. While the component is enabled, it listens for UPDATE_COUNTRY and
 * UPDATE_NAME, which the popups opened by OnOpenCountry and OnOpenName dispatch, so the country
 * and name shown here refresh when the player changes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//个人信息
public class RoleInfoController : MonoBehaviour
{
    public static RoleInfoController instance;
    public event System.Action<bool> OnCallBack;
    public Image maskImg;
    public Transform container;
    public Text nameTxt;
    public Text rankTxt;
    public Text fansTxt;
    public Text styleTxt;
    public Text FitnessTxt;
    public Text FloorTxt;
    public ProgressBar styleBar;
    public ProgressBar fitnessBar;
    public ProgressBar floorBar;
    public Image countryImg;
    public Image roleImg;
    public Image tempImg;
    /// <summary>
    /// Indexed by RoleCountry minus 1, so entry 0 is country 1. With the default of 5, the list
    /// needs at least five entries.
    /// </summary>
    public List<Sprite> countrySprList;
    bool m_loadCompelete = true;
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
        using (WWW www = new WWW(ResManager.streamingAssetPath + url))
        {
            yield return www;
            if (www.isDone)
            {
                if (www.error == null || www.error.Length == 0)
                {
                    Texture2D texture = www.textureNonReadable;
                    ///自动适应
                    texture.wrapMode = TextureWrapMode.Clamp;
                    if (callBack != null)
                    {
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

    /// <summary>
    /// Runs when Show's animation sets enabled true. OnDisable removes the listeners when
    /// OnClickClose sets enabled false, so updates stop once closing begins.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("UPDATE_COUNTRY", this.UpdateCountry);
        Messenger.AddListener("UPDATE_NAME", this.UpdateName);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("UPDATE_COUNTRY", this.UpdateCountry);
        Messenger.RemoveListener("UPDATE_NAME", this.UpdateName);
    }

    public void UpdateCountry()
    {
        // For example, RoleCountry 3 gives index 2, and the default 5 gives index 4. A stored 0,
        // or a value above the list count, throws ArgumentOutOfRangeException.
        this.countryImg.sprite = this.countrySprList[PlayerPrefs.GetInt("RoleCountry", 5)-1];
    }

    public void UpdateName()
    {
        this.nameTxt.text = PlayerPrefs.GetString("RoleName", "雪莉");
    }

    public void Show(Sprite sr,Sprite tsr, System.Action<bool> callBack = null)
    {
        // Paired with MAP_WINDOW_CLOSE, which is dispatched at the end of the close animation.
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        this.container.localScale = Vector3.zero;
        // Fills the content while the scale is still zero, so the data is in place before the
        // panel becomes visible.
        this.SetRoleInfo(sr,tsr);
        StartCoroutine(ShowByWait(sr, tsr, callBack));
    }

    private IEnumerator ShowByWait(Sprite sr, Sprite tsr, System.Action<bool> callBack = null)
    {
        yield return new WaitUntil(() =>
        {
            return this.m_loadCompelete;
        });
        this.maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true), 1, 0, true);
        this.container.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            this.enabled = true;
            GameManager.Instance.canDrag = false;
        });
        this.OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("menu close.mp3", true), 1, 0, true);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close", true), 1, 0, true);
            this.container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            this.maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                if (this.OnCallBack != null)
                    this.OnCallBack(true);
                Destroy(this.gameObject);
                GameManager.Instance.canDrag = true;
            });
        }
    }

    public static RoleInfoController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("Prefabs/RoleInfo/RoleInfo");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("PopCanvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<RoleInfoController>();
        }
        return null;
    }

    public void SetRoleInfo(Sprite sr,Sprite tsr)
    {
        // The fan count is written only when both MainRole and its role exist; otherwise fansTxt
        // keeps the prefab's text.
        if (MainRole.Instance != null && MainRole.Instance.role != null)
        {
            fansTxt.text = MainRole.Instance.role.fans.ToString();
        }
        nameTxt.text = PlayerPrefs.GetString("RoleName", "雪莉");
        roleImg.sprite = sr;
        tempImg.sprite = tsr;
        countryImg.sprite = countrySprList[PlayerPrefs.GetInt("RoleCountry", 5)-1];
        rankTxt.text = MainRole.Instance.rank.ToString();
        // Each skill uses its own pair of PlayerPrefs keys: a level (default 1) and experience
        // (default 0).
        SetSkillProgress("StyleLv", "StyleExe", ref styleBar, ref styleTxt);
        SetSkillProgress("FitnessLv", "FitnessExe", ref fitnessBar, ref FitnessTxt);
        SetSkillProgress("FloorLv", "FloorExe", ref floorBar, ref FloorTxt);
    }

    private void SetSkillProgress(string lvPath,string exePath,ref ProgressBar bar,ref Text text)
    {
        int lv = PlayerPrefs.GetInt(lvPath, 1);
        int exe = PlayerPrefs.GetInt(exePath, 0);
        // At 100 or more experience, the level rises by exactly one and experience resets to 0,
        // and both are saved. For example, level 2 with 130 experience becomes level 3 with 0, and
        // the extra 30 is dropped. Opening this panel can therefore change saved values.
        if(exe >= 100)
        {
            lv++;
            exe = 0;
            PlayerPrefs.SetInt(lvPath, lv);
            PlayerPrefs.SetInt(exePath, exe);
        }           
        // Progress is the experience divided by 100; for example, 45 gives 0.45. The label shows
        // "等级." followed by the level, such as "等级.3".
        bar.progress = ((float)exe / 100);
        text.text = "等级." + lv;
    }

    public void OnOpenCountry()
    {
        // A null callback is passed, so closing the country popup notifies nothing directly. This
        // panel refreshes through the UPDATE_COUNTRY event instead.
        CountryController.CreateAlert().Show(null);
    }

    public void OnOpenName()
    {
        NameController.CreateAlert().Show(null);
    }
}
