using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//排行
public class RankingController : MonoBehaviour
{
    public Image maskImg;
    public Transform container;
    public Text rankTxt;
    public Text rankNameTxt;

    /// <summary>
    /// Shows the rank MainRole keeps. Map may have created the panel beforehand at zero scale
    /// (SetRankingInfo), so the panel itself is brought back to full scale first.
    /// </summary>
    public void Show()
    {
        Messenger.DispatchEvent("MAP_WINDOW_OPEN");
        this.transform.localScale = Vector3.one;
        // The container starts at zero and grows to 0.9 after 0.1 s, so the panel pops in rather
        // than appearing at once.
        this.container.localScale = Vector3.zero;
        this.rankTxt.text = MainRole.Instance.rank.ToString();
        this.rankNameTxt.text = MainRole.Instance.rankName;
        this.maskImg.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true), 1, 0, true);
        this.container.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            // Close clicks do nothing until this point, because OnClickClose acts only while the
            // component is enabled.
            this.enabled = true;
            GameManager.Instance.canDrag = false;
        });
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            // Cleared first, so a second click during the closing animation starts no second close
            // or destroy.
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("menu close.mp3", true), 1, 0, true);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close", true), 1, 0, true);
            this.container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            this.maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                // The mask fade ends at 0.6 s (0.3 delay plus 0.3), after the container's 0.5 s
                // shrink has finished.
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                Destroy(this.gameObject);
                GameManager.Instance.canDrag = true;
            });
        }
    }

    public static RankingController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("Prefabs/Ranking/Ranking");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("PopCanvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<RankingController>();
        }
        // Callers get null when the prefab is not found under Resources.
        return null;
    }
}
