/*
 * A popup for entering the player's name. CreateAlert instantiates the NameModify prefab under the
 * PopCanvas-tagged object. Show resets the placeholder text, fades in the mask and scales the
 * container to full size. OnYesClick saves the entered text as RoleName, dispatches UPDATE_NAME
 * and closes. OnClickClose shrinks and fades the panel, invokes OnCallBack with true, destroys the
 * panel and sets GameManager.canDrag back to true.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//名字
public class NameController : MonoBehaviour
{
    public static NameController instance;

    public Image maskImg;
    public Transform container;
    public Text txt;
    public event System.Action<bool> OnCallBack;

    public void Show(System.Action<bool> callBack = null)
    {
        this.container.localScale = Vector3.zero;
        this.maskImg.DOFade(0.5f, 0.25f);
        // Looks for a sibling named "Placeholder" under txt's parent. If it is absent, Find
        // returns null and the GetComponent call throws.
        this.txt.transform.parent.Find("Placeholder").GetComponent<Text>().text = "请输入名字...";
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true), 1, 0, true);
        // There is no load wait here, and the container scales to 1 rather than 0.9.
        this.container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f).OnComplete(() =>
        {
            this.enabled = true;
            GameManager.Instance.canDrag = false;
        });
        this.OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        // Setting enabled false first makes further clicks during the close animation do nothing.
        if (this.enabled)
        {
            this.enabled = false;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("menu close.mp3", true), 1, 0, true);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("pop up close", true), 1, 0, true);
            this.container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            this.maskImg.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                if (this.OnCallBack != null)
                    this.OnCallBack(true);
                Destroy(this.gameObject);
                GameManager.Instance.canDrag = true;
            });
        }
    }

    public static NameController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("Prefabs/RoleInfo/NameModify");
        if (prefab)
        {
            RectTransform rect = Instantiate(prefab);
            rect.SetParent(GameObject.FindGameObjectWithTag("PopCanvas").transform);
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            return rect.GetComponent<NameController>();
        }
        return null;
    }

    public void OnYesClick()
    {
        // The text is stored as typed, including an empty string. Readers' default name applies
        // only when the key is absent.
        PlayerPrefs.SetString("RoleName",this.txt.text);
        Messenger.DispatchEvent("UPDATE_NAME");
        this.OnClickClose();
    }
}
