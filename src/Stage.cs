/*
 * Runs a stage-decoration screen. The stage first pans right, left and back to centre, then calls
 * match.StageShowed. The player picks a category (back, side or light) in the sort box, which
 * fills a scrolling list with that category's numbered icons. Clicking a fully visible item that
 * CheckRights allows swaps the matching stage image and, for lights, recolours and swings two
 * spotlights. ShowItems stores sortName and GameData.instance.itemType, and OnClickItem reads
 * them, so item clicks depend on a category having been opened first. decoedSort records which
 * categories were opened, and OnOk checks it before calling ShowBtnOk.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using TALDALIA;

public class Stage : BaseLayer
{
    public Match match;
    public GameObject sortBox;
    public GameObject itemBox;
    public Transform scrollRect;
    public Transform scrollItem;
    public Transform itemsParent;
    public Transform sortParent;

    public GameObject back;
    public GameObject side;
    public GameObject lights;

    /// <summary>
    /// Counts successful item picks since the last category toggle; every third pick also plays the
    /// toolVo voice-over.
    /// </summary>
    int clickTimes = 0;

    /// <summary>
    /// Maps each sort toggle's GameObject name to a 1-based order; initLock subtracts 1 to get the
    /// lock index. Every child of sortParent must be named exactly back, side or light, or the
    /// dictionary lookup throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, int> decoSort = new Dictionary<string, int> { { "back", 1 }
                                                                     , { "side", 2 }
                                                                     , { "light", 3 }
                                                                   };

    /// <summary>
    /// Set to true in ShowItemBox as soon as a category's list is opened, whether or not an item is
    /// then chosen; OnOk passes it to CheckSortBox and AllDecorated.
    /// </summary>
    Dictionary<string, bool> decoedSort = new Dictionary<string, bool> { { "back", false }
                                                                         , { "side", false }
                                                                         , { "light", false }
                                                                       };

    protected override void Start()
    {
        base.Start();
        // Attaches lock and click handling to each category toggle, using ItemType.eNull as the
        // lock type.
        initLock(sortParent.gameObject, ItemType.eNull);
    }

    void Update()
    {
    }

    public void ShowDecoSortBox()
    {
        ShowBox(sortBox);
    }

    /// <summary>
    /// Scroll step for the top and bottom buttons; OnBtnBottom uses the negated value.
    /// </summary>
    private float offsetY = 20f;

    /// <summary>
    /// Lowercased category from the last ShowItems call; OnClickItem passes it to Decorate.
    /// itemIndex is the 1-based pick, and ShowItems declares a local of the same name that hides
    /// this field.
    /// </summary>
    string sortName;
    int itemIndex;

    /// <summary>
    /// Speed is 1 unit per second, so the duration equals the distance: moving from x 0 to x 10
    /// takes 10 seconds.
    /// </summary>
    float ComputeShowTime(Vector3 fromPos, Vector3 toPos)
    {
        float speed = 1f;
        float time = Vector3.Distance(fromPos, toPos) / speed;
        return time;
    }

    /// <summary>
    /// With LoopType.Yoyo, two loops swing a spotlight to its target and back to its start before
    /// the OnComplete tween runs.
    /// </summary>
    int loopTimes = 2;

    /// <summary>
    /// Chains three x-only tweens: to xMax, then to xMin, then to 0. Each target and duration is
    /// computed inside the previous callback, because the position has changed by then. Starting at
    /// 0 with xMax 5 and xMin -5, the legs take 5, 10 and 5 seconds, so StageShowed fires after 20
    /// seconds.
    /// </summary>
    public void ShowStage()
    {
        float xMin = GetComponent<CameraRange>().GetXMin();
        float xMax = GetComponent<CameraRange>().GetXMax();

        Vector3 toPos = new Vector3(xMax, transform.localPosition.y, transform.localPosition.z);
        float time = ComputeShowTime(transform.localPosition, toPos);
        transform.DOLocalMoveX(toPos.x, time)
        .OnComplete(() =>
        {
            toPos = new Vector3(xMin, transform.localPosition.y, transform.localPosition.z);
            time = ComputeShowTime(transform.localPosition, toPos);
            transform.DOLocalMoveX(toPos.x, time)
            .OnComplete(() =>
            {
                toPos = new Vector3(0, transform.localPosition.y, transform.localPosition.z);
                time = ComputeShowTime(transform.localPosition, toPos);
                transform.DOLocalMoveX(toPos.x, time)
                .OnComplete(() =>
                {
                    Debug.Log("deco");
                    match.StageShowed();
                });
            });
        });
    }

    /// <summary>
    /// Returns from the item list to the sort box. The button stays disabled for one second, then
    /// CheckSortBox gets the visit flags and ShowBtnOk is called once all three categories are
    /// flagged.
    /// </summary>
    public void OnOk(Button btn)
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f, 0f);
        btn.interactable = false;
        HideBox(itemBox);
        ShowBox(sortBox);
        ScheduleManager.Schedule(() =>
        {
            btn.interactable = true;
            CheckSortBox(sortParent, decoedSort, new Vector2(-48.5f, 42));

            if (AllDecorated(decoedSort))
            {
                ShowBtnOk();
            }
        }, 1f);
    }

    public void OnBtnTop(Button btn)
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f, 0f);

        // Moves the item list by offsetY inside the scroll viewport.
        ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), offsetY);
    }

    public void OnBtnBottom(Button btn)
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f, 0f);
        ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), -offsetY);
    }

    /// <summary>
    /// Disables the button, notifies match that stage decoration is over, and tweens the scale to 1
    /// over one second with an empty completion callback.
    /// </summary>
    public void OnStageDecorateOk(Button btn)
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f, 0f);
        btn.interactable = false;

        match.OnShowStageEnd();

        float scale = 1f;
        transform.DOScale(new Vector3(scale, scale, 1), 1f)
        .OnComplete(() =>
        {

        });
    }

    /// <summary>
    /// Builds the list and marks the category visited before the panel slides. ScrollItems runs
    /// only after the one-second slide to leftScrollItemsPosX finishes, so the list is scrolled at
    /// its final position.
    /// </summary>
    void ShowItemBox(string sortName)
    {
        ShowItems(sortName);
        decoedSort[sortName] = true;
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"), 1, 0);
        itemBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1)
        .OnComplete(() =>
        {
            ScrollItems();
        });
    }

    /// <summary>
    /// Locks each direct child of itemParent; the child's name selects its lock index through
    /// decoSort.
    /// </summary>
    void initLock(GameObject itemParent, ItemType type)
    {
        foreach (Transform itemTrans in itemParent.transform)
        {
            GameObject itemGo = itemTrans.gameObject;
            lockItem(itemGo, type, decoSort[itemGo.name] - 1);
        }
    }

    /// <summary>
    /// Reuses the existing click handler or adds one, then routes clicks to OnSortToggle.
    /// GameObject.Find returns null if Canvas/ShopCanvas is absent, and reading .transform would
    /// then throw.
    /// </summary>
    void lockItem(GameObject go, ItemType type, int idx)
    {
        ScrollRectItemClickHandle clickItem = go.transform.GetComponent<ScrollRectItemClickHandle>();
        if (clickItem == null)
        {
            clickItem = go.AddComponent<ScrollRectItemClickHandle>();
        }
        Transform canvas = GameObject.Find("Canvas/ShopCanvas").transform;
        clickItem.popCanvas = canvas;
        clickItem.OnClick = OnSortToggle;
        clickItem.InitLock(type, idx, false, LockType.eVideoLock);
    }

    /// <summary>
    /// Only the three exact lowercase names change GameData.instance.itemType; any other name
    /// leaves the previous type in place.
    /// </summary>
    void SetItemType(string pSortName)
    {
        switch (pSortName)
        {
            case "back":
                GameData.instance.itemType = ItemType.eStageBack;
                break;
            case "side":
                GameData.instance.itemType = ItemType.eStageSide;
                break;
            case "light":
                GameData.instance.itemType = ItemType.eStageLight;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the item list for one category and sizes its container to fit. Each item is named
    /// by its 0-based index, and its lock index equals that index.
    /// </summary>
    void ShowItems(string pSortName)
    {
        SetItemType(pSortName);

        sortName = pSortName.ToLower();
        Debug.Log("sortName: " +  sortName);

        // Clears the previous category's items so lists do not pile up across toggles.
        UIManager.DestroyChildren(itemsParent);

        int spriteIndex = 1;
        int itemIndex = 0;
        int lockIdx = 0;

        // Stops at the first missing sprite: with side_01, side_02 and side_04 present, only two
        // items are built.
        while (true)
        {
            Sprite sprite = GetIconSprite(sortName, spriteIndex);
            if (sprite != null)
            {
                GameObject itemGo = GameObject.Instantiate(scrollItem.gameObject);
                Transform itemTrans = itemGo.transform;
                itemTrans.SetParent(itemsParent);
                itemTrans.localScale = Vector3.one;

                // OnClickItem parses this name back to an index, so it must stay a plain integer
                // string.
                itemGo.name = itemIndex.ToString();
                itemGo.SetActive(true);
                itemTrans.Find("Icon").GetComponentInChildren<Image>().sprite = sprite;
                itemTrans.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

                ScrollRectItemClickHandle clickItem = itemGo.transform.GetComponent<ScrollRectItemClickHandle>();
                if (clickItem == null)
                {
                    clickItem = itemGo.AddComponent<ScrollRectItemClickHandle>();
                }
                Transform canvas = GameObject.Find("Canvas/ShopCanvas").transform;
                clickItem.popCanvas = canvas;
                clickItem.OnClick = OnClickItem;
                clickItem.InitLock(GameData.instance.itemType, lockIdx, true, LockType.eVideoLock);

                ++spriteIndex;
                ++itemIndex;
                ++lockIdx;
            }
            else
            {
                break;
            }
        }

        // Here itemIndex is the item count. With 5 items, cell height 100, spacing 10 and padding
        // 20+20, the height is 5*110+40 = 590; spacing is counted after the last item too. Pivot
        // and anchors are then set to left-middle.
        GridLayoutGroup layout = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform rectItemsParent = itemsParent.GetComponent<RectTransform>();
        rectItemsParent.sizeDelta = new Vector2(layout.cellSize.x,
                                                itemIndex * (layout.cellSize.y + layout.spacing.y) + layout.padding.top + layout.padding.bottom);
        Vector2 pivot = new Vector2(0f, 0.5f);
        rectItemsParent.pivot = pivot;
        rectItemsParent.anchorMin = pivot;
        rectItemsParent.anchorMax = pivot;
    }

    /// <summary>
    /// Compares world corners (0 is bottom-left, 2 is top-right) on x, allowing 5 units of overhang
    /// on each side.
    /// </summary>
    bool FullVisible(Transform subRect, Transform rect)
    {
        bool bFullVisible = false;

        Vector3[] subCorners = new Vector3[4];
        Vector3[] corners = new Vector3[4];
        subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
        rect.GetComponent<RectTransform>().GetWorldCorners(corners);
        if (subCorners[0].x > corners[0].x - 5 && subCorners[2].x < corners[2].x + 5)
        {
            bFullVisible = true;
        }
        return bFullVisible;
    }

    /// <summary>
    /// Same check on y; OnClickItem uses it so items partly outside the viewport cannot be picked.
    /// </summary>
    bool FullVisibleV(Transform subRect, Transform rect)
    {
        bool bFullVisible = false;

        Vector3[] subCorners = new Vector3[4];
        Vector3[] corners = new Vector3[4];
        subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
        rect.GetComponent<RectTransform>().GetWorldCorners(corners);
        if (subCorners[0].y > corners[0].y - 5 && subCorners[2].y < corners[2].y + 5)
        {
            bFullVisible = true;
        }
        return bFullVisible;
    }

    /// <summary>
    /// Reacts only when a toggle turns on, because turning one off also raises the event. The
    /// toggle's name is used as the category key.
    /// </summary>
    public void OnSortToggle(GameObject toggle)
    {
        if (!toggle.GetComponent<Toggle>().isOn)
        {
            return;
        }

        clickTimes = 0;
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f, 0f);
        
        HideBox(sortBox);
        ShowItemBox(toggle.gameObject.name);
    }

    /// <summary>
    /// Schedules the scroll with zero delay rather than running it immediately.
    /// </summary>
    void ScrollItems()
    {
        ScheduleManager.Schedule(() =>
        {
            ScrollRectHelper.instance.ScrollToTop(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 0f);
    }

    /// <summary>
    /// Converts the 0-based item name to the 1-based asset number: item "0" applies back_01. A
    /// rejected click sets clicked on the item's handler instead.
    /// </summary>
    protected void OnClickItem(GameObject clickedItem)
    {
        int index = Int32.Parse(clickedItem.name);
        int locakIdx = index;

        if (FullVisibleV(clickedItem.transform, scrollRect) && IapManagerBase.instance.CheckRights(GameData.instance.itemType, locakIdx))
        {
            itemIndex = index + 1;
            Decorate(sortName, itemIndex);
            clickTimes++;

            // Fires on the 3rd, 6th, 9th pick and so on; the count restarts whenever a category
            // toggle turns on.
            if (clickTimes % 3 == 0)
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(toolVo), 1f, 0f);
            }

            PlayItemSelectionSound();
        }
        else
        {
            ScrollRectItemClickHandle clickItem = clickedItem.transform.GetComponent<ScrollRectItemClickHandle>();
            clickItem.clicked = true;
        }
    }

    /// <summary>
    /// For sortName "side" and index 3 the path is "ui/UIicon/5/side_03". Resources.Load returns
    /// null when nothing is there, which ends the ShowItems loop.
    /// </summary>
    Sprite GetIconSprite(string sortName, int index)
    {
        string spritePath = "ui/UIicon/5/";

        spritePath += String.Format("{0}_{1}", sortName, index.ToString("D2"));
        return Resources.Load<Sprite>(spritePath);
    }

    /// <summary>
    /// Unknown category names return without changing anything.
    /// </summary>
    void Decorate(string pSortName, int pItemIndex)
    {
        Debug.Log("showDecoration: " + pSortName + pItemIndex);
        switch (pSortName)
        {
            case "back":
                ChangeBack(pItemIndex);
                break;
            case "side":
                ChangeSide(pItemIndex);
                break;
            case "light":
                ChangeLight(pItemIndex);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Index 2 gives "game/Stage5/back_02.png"; the new url is assigned to the DynamicAsset, and
    /// particles play on the back object.
    /// </summary>
    void ChangeBack(int index)
    {
        string path = "game/Stage5/";
        back.GetComponent<DynamicAsset>().url = path + "back_" + String.Format("{0}", index.ToString("D2")) + ".png";
        PlayOKParticles(back.transform, Vector3.zero);
    }

    void ChangeSide(int index)
    {
        string path = "game/Stage5/";
        side.GetComponent<DynamicAsset>().url = path + "side_" + String.Format("{0}", index.ToString("D2")) + ".png";
        PlayOKParticles(side.transform, Vector3.zero);
    }

    /// <summary>
    /// Resets both spotlights to a fixed pose before tweening, so repeated calls start from the
    /// same state. Each light yoyos out and back over two seconds, then turns to its resting angle
    /// in one more second. RotateMode.Fast turns the shorter way.
    /// </summary>
    void RotateLight14()
    {
        Transform leftLight = lights.transform.Find("left/spotlight");
        Transform rightLight = lights.transform.Find("right/spotlight");
        leftLight.transform.localPosition = new Vector3(-6.46f, -2.81f, 0);
        leftLight.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 125.969f));
        leftLight.DORotate(new Vector3(0, 0, 200), 1f, RotateMode.Fast)
            .SetLoops(loopTimes, LoopType.Yoyo)
        .OnComplete(() =>
        {
            leftLight.DORotate(new Vector3(0, 0, 153), 1f, RotateMode.Fast);
        });

        rightLight.transform.localPosition = new Vector3(7.16f, -2.64f, 0);
        rightLight.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -53));
        rightLight.DORotate(new Vector3(0, 0, -150), 1f, RotateMode.Fast)
            .SetLoops(loopTimes, LoopType.Yoyo)
        .OnComplete(() =>
        {
            rightLight.DORotate(new Vector3(0, 0, -100), 1f, RotateMode.Fast);
        });
    }

    void RotateLight257()
    {
        Transform leftLight = lights.transform.Find("left/spotlight");
        Transform rightLight = lights.transform.Find("right/spotlight");
        leftLight.transform.localPosition = new Vector3(-8.18f, 12.03f, 0);
        leftLight.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 125.969f));
        leftLight.DORotate(new Vector3(0, 0, 37.955f), 1f, RotateMode.Fast)
            .SetLoops(loopTimes, LoopType.Yoyo)
        .OnComplete(() =>
        {
            leftLight.DORotate(new Vector3(0, 0, 78.117f), 1f, RotateMode.Fast);
        });

        rightLight.transform.localPosition = new Vector3(4.82f, 15.2f, 0);
        rightLight.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -53));
        rightLight.DORotate(new Vector3(0, 0, 37.914f), 1f, RotateMode.Fast)
            .SetLoops(loopTimes, LoopType.Yoyo)
        .OnComplete(() =>
        {
            rightLight.DORotate(new Vector3(0, 0, 37.237f), 1f, RotateMode.Fast);
        });
    }

    void RotateLight368()
    {
        Transform leftLight = lights.transform.Find("left/spotlight");
        Transform rightLight = lights.transform.Find("right/spotlight");
        leftLight.transform.localPosition = new Vector3(-0.99f, 10.67f, 0);
        leftLight.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -53.329f));
        leftLight.DORotate(new Vector3(0, 0, 37.955f), 1f, RotateMode.Fast)
            .SetLoops(loopTimes, LoopType.Yoyo)
        .OnComplete(() =>
        {
            leftLight.DORotate(new Vector3(0, 0, 39.311f), 1f, RotateMode.Fast);
        });

        rightLight.transform.localPosition = new Vector3(0.42f, 12.7f, 0);
        rightLight.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 127.562f));
        rightLight.DORotate(new Vector3(0, 0, 37.914f), 1f, RotateMode.Fast)
            .SetLoops(loopTimes, LoopType.Yoyo)
        .OnComplete(() =>
        {
            rightLight.DORotate(new Vector3(0, 0, 64.426f), 1f, RotateMode.Fast);
        });
    }

    /// <summary>
    /// Calls RotateLight by name at once and then every 5 seconds. One run takes about 3 seconds,
    /// so runs do not overlap.
    /// </summary>
    public void StartLight()
    {
        InvokeRepeating("RotateLight", 0, 5f);
    }

    public void StopLight()
    {
        CancelInvoke("RotateLight");
    }

    /// <summary>
    /// Groups light choices by motion: 1 and 4, then 2, 5 and 7, then 3, 6 and 8. Any other
    /// lightIndex, including 0 before a light is chosen, does nothing.
    /// </summary>
    void RotateLight()
    {
        switch (lightIndex)
        {
            case 1:
                RotateLight14();
                break;
            case 4:
                RotateLight14();
                break;
            case 2:
                RotateLight257();
                break;
            case 5:
                RotateLight257();
                break;
            case 7:
                RotateLight257();
                break;
            case 3:
                RotateLight368();
                break;
            case 6:
                RotateLight368();
                break;
            case 8:
                RotateLight368();
                break;
        }
    }

    /// <summary>
    /// Set by ChangeLight, and 0 until a light is chosen.
    /// </summary>
    int lightIndex;

    /// <summary>
    /// Hides the front overlay first, and only choices 1 and 4 show it again. The url is set for
    /// every index, but an index outside 1 to 8 leaves the colours unchanged and starts no
    /// rotation.
    /// </summary>
    void ChangeLight(int index)
    {
        lightIndex = index;
        string path = "game/Stage5/";
        Transform front = lights.transform.Find("front");
        front.gameObject.SetActive(false);
        PlayOKParticles(transform, Vector3.zero);
        front.GetComponent<DynamicAsset>().url = path + "light_" + String.Format("{0}", index.ToString("D2")) + ".png";

        Transform leftLight = lights.transform.Find("left/spotlight");
        Transform rightLight = lights.transform.Find("right/spotlight");

        // Particle alpha of 100/255, about 0.39, shared by every colour below.
        float a = 1.0f * 100f / 255f;
        switch (index)
        {
            case 1:
                front.gameObject.SetActive(true);
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(1, 1, 1, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(1, 1, 1, a);
                RotateLight14();
                break;
            case 4:
                front.gameObject.SetActive(true);
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(130f / 255f, 240f / 255f, 250f / 255f, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(130f / 255f, 240f / 255f, 250f / 255f, a);
                RotateLight14();
                break;
            case 2:
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(60f / 255f, 190f / 255f, 200f / 255f, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(170f / 255f, 150f / 255f, 240f / 255f, a);
                RotateLight257();
                break;
            case 5:
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(240 / 255f, 150 / 255f, 240 / 255f, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(240 / 255f, 150 / 255f, 240 / 255f, a);
                RotateLight257();
                break;
            case 7:
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(240 / 255f, 170 / 255f, 180 / 255f, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(240 / 255f, 170 / 255f, 180 / 255f, a);
                RotateLight257();
                break;
            case 3:
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(90 / 255f, 240 / 255f, 0, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(90 / 255f, 240 / 255f, 0, a);
                RotateLight368();
                break;
            case 6:
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(0, 90 / 255f, 230 / 255f, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(0, 90 / 255f, 230 / 255f, a);
                RotateLight368();
                break;
            case 8:
                leftLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(0, 230 / 255f, 230 / 255f, a);
                rightLight.GetComponentInChildren<ParticleSystem>().startColor = new Color(0, 230 / 255f, 230 / 255f, a);
                RotateLight368();
                break;
            default:
                break;
        }
    }
}
