/*
 * Runs a rehearsal screen where the player fills a row of card slots with dance moves and previews
 * them on the leader. ShowItems builds a scrolling strip of move icons loaded from Resources.
 * Tapping an icon that is fully in view and unlocked puts its move number into the lowest empty
 * slot, starts the leader dancing it, and flies a card into that slot; tapping a placed card
 * empties its slot again. rehearseIndex is shared state: each add or remove sets it first, and
 * Rehearsing, FlyCard and OffRehearsing all work on that slot.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine.Unity.Examples;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using TALDALIA;

public class Rehearse : Performance {

    public Match match;
    public GameObject actionBox;
    public Transform scrollRect;
    public Transform scrollItem;
    public Transform itemsParent;
    public GameObject leader;
    public GameObject cardPrefab;
    public GameObject cardList;
    public GameObject[] cards;
    /// <summary>
    /// Cards placed in each slot, parallel to cards; a null entry marks an empty slot, and a card
    /// is stored here as soon as it starts flying, not when it lands.
    /// </summary>
    GameObject[] cardsPreview;
    public Button btnPlay;
    public Button btnOk;

    /// <summary>
    /// Slot that the next add or remove works on; OnClickItem or OnClickCard sets it before calling
    /// the helpers that read it.
    /// </summary>
    int rehearseIndex = 0;
    string sortName;
    /// <summary>
    /// One-based move number of the last accepted icon, matching the sprite numbering used by
    /// ShowItems.
    /// </summary>
    int itemIndex = 0;


    protected override void Start () {
        base.Start();

        cardsPreview = new GameObject[cards.Length];

        // Six entries indexed by slot number, so cards must have no more than six slots; 0 means
        // the slot has no move.
        GameData.instance.danceList = new int[6];
        ShowItems(string.Empty);
        Breath(leader);
    }
    void Update()
	{
        
    }

    void ShowItems(string pSortName)
	{
        sortName = pSortName.ToLower();

        Debug.Log("sortName: " + sortName);

        UIManager.DestroyChildren(itemsParent);
        int indexNum = 1;
        int indexScroll = 0;
        int index_Lock = 0;
        while (true)
        {
            // Loads icons 1, 2, 3 and so on until Resources has no sprite for the next number, so
            // the strip length comes from the assets; with an empty sort name the first path is
            // ui/motion/1.
            Sprite icon = GetIconSprite(sortName, indexNum);
            if (icon != null)
            {
                GameObject itemGo = GameObject.Instantiate(scrollItem.gameObject);
                Transform tf = itemGo.transform;
                tf.SetParent(itemsParent);
                tf.localScale = Vector3.one;
                // The zero-based position is kept in the name; OnClickItem parses it back to learn
                // which move was tapped.
                itemGo.name = indexScroll.ToString();
                itemGo.SetActive(true);
                tf.Find("Background").GetComponentInChildren<Image>().sprite = icon;

                ScrollRectItemClickHandle handle = itemGo.transform.GetComponent<ScrollRectItemClickHandle>();
                if (handle == null)
                {
                    handle = itemGo.AddComponent<ScrollRectItemClickHandle>();
                }
                Transform popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
                handle.popCanvas = popCanvas.transform;
                handle.OnClick = OnClickItem;
                handle.InitLock(ItemType.eRehearse, index_Lock, true, LockType.eVideoLock);

                indexNum++;
                indexScroll++;
                index_Lock++;
            }
            else
            {
                break;
            }
        }

        GridLayoutGroup gridLayout = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform layoutRectTf = itemsParent.GetComponent<RectTransform>();
        // Sizes the content to fit every cell: for example 5 items with 100-wide cells, 10 spacing
        // and 20 padding on each side give 5 × 110 + 40 = 590.
        layoutRectTf.sizeDelta = new Vector2(indexScroll * (gridLayout.cellSize.x + gridLayout.spacing.x) + gridLayout.padding.left + gridLayout.padding.right, gridLayout.cellSize.y);
        // Left-middle pivot and anchors make the strip grow rightward from the left edge of its
        // parent.
        Vector2 tmpPivot = new Vector2(0, 0.5f);
        layoutRectTf.pivot = tmpPivot;
        layoutRectTf.anchorMin = tmpPivot;
        layoutRectTf.anchorMax = tmpPivot;
    }

    /// <summary>
    /// True when the item lies horizontally inside the container, comparing world corners 0
    /// (bottom-left) and 2 (top-right) with 5 world units of overhang allowed on each side.
    /// </summary>
    bool FullVisible(Transform subRect, Transform rect)
    {
        bool isVisible = false;
        Vector3[] subCorners = new Vector3[4];
        Vector3[] corners = new Vector3[4];
        subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
        rect.GetComponent<RectTransform>().GetWorldCorners(corners);

        if (subCorners[0].x > corners[0].x - 5 && subCorners[2].x < corners[2].x + 5)
        {
            isVisible = true;
        }

        return isVisible;
    }

    /// <summary>
    /// Vertical counterpart of FullVisible, comparing y with the same 5-unit tolerance.
    /// </summary>
    bool FullVisibleV(Transform subRect, Transform rect)
	{
        bool isVisible = false;
        Vector3[] subCorners = new Vector3[4];
        Vector3[] corners = new Vector3[4];
        subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
        rect.GetComponent<RectTransform>().GetWorldCorners(corners);

        if (subCorners[0].y > corners[0].y - 5 && subCorners[2].y < corners[2].y + 5)
        {
            isVisible = true;
        }

        return isVisible;
    }

    void ScrollItems()
	{
        // Passes a 1.5 argument to ScrollToTop for the strip inside scrollRect, through
        // ScheduleManager with a delay of 0.
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToTop(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), 1.5f);
        }, 0);
    }

    protected void OnClickItem(GameObject clickedItem)
	{
        int indexItem = int.Parse(clickedItem.name);
        int index = indexItem;
        // A partly hidden icon is treated like a locked one, so a tap on an icon cut off at the
        // strip edge falls to the else branch.
        bool isFullVisible = FullVisible(clickedItem.transform, scrollRect);
        if (isFullVisible && IapManagerBase.instance.CheckRights(ItemType.eRehearse, index))
        {
            itemIndex = indexItem + 1;
            bool addFlag = false;
            // Walks from the last slot down, so the final assignment is the lowest empty slot;
            // with slots [card, null, card, null, null, null] rehearseIndex ends as 1.
            for (int i = cardsPreview.Length - 1; i >= 0; i--)
            {
                if (cardsPreview[i] == null)
                {
                    rehearseIndex = i;
                    addFlag = true;
                }
            }
            if (!addFlag)
            {
                // With every slot full the tap is ignored, including the OK check below.
                return;
            }

            // Both calls use rehearseIndex as just set; FlyCard stores the card in its slot at
            // once, so AllRehearseAdded below already counts it.
            Rehearsing(leader, itemIndex);
            FlyCard(clickedItem, itemIndex);

            danceClipIndexLeader++;
            danceClipIndexDark++;
            danceClipIndexRed++;

            PlayItemSelectionSound();
        }
        else
        {
            ScrollRectItemClickHandle selection = clickedItem.GetComponent<ScrollRectItemClickHandle>();
            selection.clicked = true;
        }

        if (AllRehearseAdded())
        {
            ShowBtnOk();
        }
    }

    bool AllRehearseAdded()
	{
        for (int i = 0; i < cardsPreview.Length; i++)
        {
            if (cardsPreview[i] == null)
            {
                return false;
            }
        }
        return true;
    }

    public void OnClickCard(GameObject cardObj)
	{
        // A card already sliding off has left its slot, so a second tap on it clears nothing.
        if (Array.IndexOf(cardsPreview, cardObj) < 0)
        {
            return;
        }
        // Any removal leaves a slot empty, so Play is disabled and OK slides away until the row is
        // full again.
        btnPlay.interactable = false;
        HideBtnOk();

        for (int i = 0; i < cardsPreview.Length; i++)
        {
            if (cardsPreview[i] == cardObj)
            {
                rehearseIndex = i;
            }
        }

        // The slot is cleared before the card leaves, so it can be refilled while the card is
        // still falling.
        OffRehearsing(leader);
        cardObj.transform.DOMove(new Vector3(0, -10, 0), 1f).OnComplete(() =>
        {
            DestroyImmediate(cardObj);
        });
    }

    Sprite GetIconSprite(string sortName, int index)
	{
        string path = "ui/motion/";
        path += sortName + string.Empty + string.Format("{0}", index.ToString("D1"));
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        return Resources.Load<Sprite>(path);
    }


    void FlyCard(GameObject cardObj, int index)
    {
        GameObject card = Instantiate(cardPrefab);
        card.GetComponent<Button>().onClick.AddListener(() => {
            OnClickCard(card);
        });
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        card.transform.SetParent(cardList.transform, false);
        card.transform.localScale = Vector3.one;
        float width = card.GetComponent<Image>().sprite.texture.width;
        float height = card.GetComponent<Image>().sprite.texture.height;
        // Starts the card offset from the tapped icon by half its texture size divided by 100; a
        // 200×300 texture shifts it by 1 and 1.5.
        card.transform.position = new Vector3(cardObj.transform.position.x + width / 2f / 100f, cardObj.transform.position.y + height / 2f / 100f, 0);
        card.GetComponent<Image>().sprite = Resources.Load<Sprite>("ui/motion/" + index);

        cardsPreview[rehearseIndex] = card;

        // Play is enabled only when this card lands and every slot is still filled, so a card
        // removed during the flight keeps Play off.
        card.transform.DOMove(cards[rehearseIndex].transform.position, 1f).OnComplete(() =>
        {
            bool allCardInPlace = true;
            for (int i = 0; i < cardsPreview.Length; i++)
            {
                if (cardsPreview[i] == null)
                {
                    allCardInPlace = false;
                }
            }
            if (allCardInPlace)
            {
                btnPlay.interactable = true;
            }
        });
    }

    void Rehearsing(GameObject player, int index)
    {
        // 先让舞蹈跳着
        GameData.instance.danceList[rehearseIndex] = index;
        // The move number stored above is one-based, so it never collides with the 0 that
        // OffRehearsing writes for an empty slot.
        Dancing(player, rehearseIndex, true);

    }

    void OffRehearsing(GameObject player)
    {
        // Undoes Rehearsing for the current slot and returns the leader to breathing.
        GameData.instance.danceList[rehearseIndex] = 0;
        cardsPreview[rehearseIndex] = null;
        Breath(player);
    }

    void Dancing()
	{
        // Resets the leader clip counter that OnClickItem advances, then starts from slot 0 with
        // false where Rehearsing passes true.
        danceClipIndexLeader = 0;
        Dancing(leader, 0, false);
    }

    protected override void OnAllDanceEnd(GameObject player)
	{
        // Runs when the inherited playback finishes, making Play usable again.
        btnPlay.interactable = true;
        Breath(player);
    }

    public void OnBtnPlay()
	{
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
        // Stays disabled until OnAllDanceEnd re-enables it.
        btnPlay.interactable = false;
        Dancing();
    }

    public void OnRehearseOk(Button btn)
	{
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
        // Slides the button to local x 10 over one second while the match is told the rehearsal is
        // over and actionBox leaves toward the bottom.
        btn.gameObject.transform.DOLocalMoveX(10, 1);
        match.OnRehearseEnd();
        UIManager.instance.ExitScene(actionBox, UIManager.Direction.Bottom);
    }

    void ShowBtnOk()
    {
        // Slides OK to anchored x -1 over one second; HideBtnOk moves it to 200.
        btnOk.GetComponent<RectTransform>().DOAnchorPosX(-1, 1f);
    }

    void HideBtnOk()
    {
        btnOk.GetComponent<RectTransform>().DOAnchorPosX(200, 1f);
    }
}
