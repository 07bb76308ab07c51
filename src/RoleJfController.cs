/*
 * Runs a level-up popup for three skills whose levels and experience persist in PlayerPrefs.
 * CreateAlert instantiates the prefab under the PopCanvas, Awake optionally streams a background
 * sprite, and Show fills each bar and label from the stored values before waiting for that load
 * and animating the panel in. When the scale-in ends, the chosen skill gains 10 to 49 experience,
 * possibly rolling into a new level, and the component is enabled, which OnClickClose requires.
 * Closing animates out, broadcasts LV_FINISH, invokes registered callbacks with true and destroys
 * the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RoleJfController : MonoBehaviour {

    public static RoleJfController instance;

    public Image maskImg;
    public Transform container;

    public Text styleTxt;
    public Text FitnessTxt;
    public Text FloorTxt;

    public ProgressBar styleBar;
    public ProgressBar fitnessBar;
    public ProgressBar floorBar;

    private int m_exeAdd1;
    private int m_exeAdd2;
    private int m_exeAdd3;

    #region Custom Members

    public Image bgImgSpr;
    public string bgPath;

    /// <summary>
    /// Gate read by ShowByWait; set at once when there is no background to load, otherwise when the
    /// load callback runs.
    /// </summary>
    private bool m_loadCompelete;

    public event Action<bool> OnCallBack;

    private LevelupType levelupType;

    #endregion

    public void Awake()
    {
        m_loadCompelete = false;
        if (bgImgSpr != null && !string.IsNullOrEmpty(bgPath))
        {
            // The loader also calls back with null on an error, so the gate still opens and the
            // sprite is set to null.
            LoadOrReplaceTexByUi(bgPath, sr =>
            {
                bgImgSpr.sprite = sr;
                m_loadCompelete = true;
            });
        }
        else
        {
            m_loadCompelete = true;
        }
    }

    public void Show(LevelupType pLevelupType, Action<bool> callBack = null)
    {
        levelupType = pLevelupType;
        PreAdd(ref m_exeAdd1, "StyleLv", "StyleExe", styleBar, styleTxt);
        PreAdd(ref m_exeAdd2, "FitnessLv", "FitnessExe", fitnessBar, FitnessTxt);
        PreAdd(ref m_exeAdd3, "FloorLv", "FloorExe", floorBar, FloorTxt);
        // Starts the panel at zero scale so the scale tween in ShowByWait grows it from nothing.
        container.localScale = Vector3.zero;
        StartCoroutine(ShowByWait(callBack));
    }

    IEnumerator ShowByWait(Action<bool> callBack = null)
    {
        // Holds every animation until Awake's background load has reported back.
        yield return new WaitUntil(() =>
        {
            return m_loadCompelete;
        });
        maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true), 1f, 0f, true);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            enabled = true;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("clock.mp3", true), 1f, 0f, true);
            switch (levelupType)
            {
                case LevelupType.eStyle:
                    SetSkillProgress(m_exeAdd1, "StyleLv", "StyleExe", styleBar, styleTxt);
                    break;
                case LevelupType.eFitness:
                    SetSkillProgress(m_exeAdd2, "FitnessLv", "FitnessExe", fitnessBar, FitnessTxt);
                    break;
                case LevelupType.eBeauty:
                    SetSkillProgress(m_exeAdd3, "FloorLv", "FloorExe", floorBar, FloorTxt);
                    break;
            }
        });
        // Callbacks accumulate, so calling Show twice registers a callback twice and closing
        // invokes it twice.
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            enabled = false;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("menu close.mp3", true), 1f, 0f, true);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close", true), 1f, 0f, true);
            container.DOScale(0f, 0.5f).SetEase(Ease.InBack);
            // The fade ends 0.6 s after the click, after the 0.5 s shrink, and only then are
            // listeners notified and the popup destroyed.
            maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Messenger.DispatchEvent("LV_FINISH");
                if (OnCallBack != null)
                    OnCallBack(true);
                Destroy(gameObject);
            });
        }
    }

    public static RoleJfController CreateAlert()
    {
        // Returns null when the prefab is not found under Resources.
        RectTransform prefab = Resources.Load<RectTransform>("Prefabs/PlayerScore/RoleJf");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("PopCanvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<RoleJfController>();
        }
        return null;
    }

    private void SetSkillProgress(int addExe, string lvPath, string exePath, ProgressBar bar, Text text)
    {
        int lv = PlayerPrefs.GetInt(lvPath, 1);
        int currExe = PlayerPrefs.GetInt(exePath, 0);
        // Integer Random.Range excludes the upper bound, so the gain is 10 to 49.
        currExe += UnityEngine.Random.Range(10, 50);
        var partExe = 0;
        // Overflow carries into the next level: stored 80 plus a gain of 35 gives 115, so the
        // level rises by one, 15 is saved, and after 1 s the bar resets to 0 and fills to 0.15.
        if (currExe >= 100)
        {
            partExe = (currExe - 100);
            // Fills the bar to full first so the level-up reads as completing the old level.
            bar.SetProgressValue(1f, 1f);
            PlayerPrefs.SetInt(lvPath, ++lv);
            PlayerPrefs.SetInt(exePath, partExe);
            AfterTime(1f, () =>
            {
                text.text = "等级." + lv;
                var scale = 1f;
                Sequence se = DOTween.Sequence();
                se.Append(text.transform.DOScale(new Vector3(scale + 0.1f, scale - 0.1f, 1), 0.15f));
                se.Append(text.transform.DOScale(new Vector3(scale - 0.1f, scale + 0.1f, 1), 0.2f));
                se.Append(text.transform.DOScale(new Vector3(scale, scale, 1), 0.15f));
                se.Play();
                se.OnComplete(() =>
                {
                    text.GetComponent<ParticleSystem>().Play();
                    AudioManager.Instance.PlaySoundEffect("Tools/particle", 1f, 0f, true);
                });
                bar.progress = 0f;
                if (partExe != 0)
                {
                    bar.SetProgressValue(1f, partExe / 100f);
                }
            });
        }
        else
        {
            // Writes the level back even when unchanged, so a first-time default of 1 becomes
            // stored.
            PlayerPrefs.SetInt(lvPath, lv);
            PlayerPrefs.SetInt(exePath, currExe);
            bar.SetProgressValue(1f, currExe / 100f);
            AfterTime(1f, () =>
            {
                text.text = "等级." + lv;
            });
        }
    }

    private void PreAdd(ref int addExe, string lvPath, string exePath, ProgressBar bar, Text text)
    {
        int lv = PlayerPrefs.GetInt(lvPath, 1);
        text.text = "等级." + lv;
        int currExe = PlayerPrefs.GetInt(exePath, 0);
        // Experience is a percentage of one level, so 100 points fill the bar.
        bar.progress = currExe / 100f;
    }

    public void AfterTime(float time,Action call=null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }

    private IEnumerator DelayTimeBegin(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack();
        }
    }

    #region Private Methods

    public void LoadOrReplaceTexByUi(string url, Action<Sprite> callBack = null)
    {
        StartCoroutine(LoadTextureAndReplaceByUi(url, callBack));
    }

    private IEnumerator LoadTextureAndReplaceByUi(string url, Action<Sprite> callBack)
    {
        // The given path is appended to the streaming assets root from ResManager.
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            // A null or empty error string means success; otherwise the callback receives null.
            if (www.error == null || www.error.Length == 0)
            {
                // Clamp wrapping keeps the sprite's edges from bleeding pixels from the opposite
                // side; the sprite pivots at its center at 100 pixels per unit.
                Texture2D copyTex = www.textureNonReadable;
                copyTex.wrapMode = TextureWrapMode.Clamp;
                if (callBack != null)
                {
                    callBack(Sprite.Create(copyTex, new Rect(0, 0, copyTex.width, copyTex.height), Vector2.one * 0.5f, 100));
                }
                copyTex.name = url;
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }

    #endregion
}
