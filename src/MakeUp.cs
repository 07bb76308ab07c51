/*
 * Runs a makeup scene. After loading, one of two side characters is picked at random and speaks.
 * The player then opens a makeup category from a sliding sort box and picks an item from a list
 * built at runtime. Where a tool exists, the player drags a tool sprite while MakeupPlayer draws
 * every frame. A category choice goes through OnSortToggle to ShowItemBox and ShowItems, and item
 * clicks go through OnClickItem to PrepareMakeup. decoedSort records which categories were opened,
 * and OnOk checks it before showing the finish button. Points fly in as a star and are clamped to
 * 0–100 in ShowScore.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MakeUp : Performance {
  public Transform topItems;
  public GameObject dialogDark;
  public GameObject dialogRed;
  public Animator darkGirl;
  public Animator redGirl;
  public Animator leadGirl;
  public MakeupPlayer player;
  public Transform scrollRect;
  public Transform scrollItem;
  public Transform itemsParent;
  public Transform sortScrollRect;
  public Transform sortItemsParent;
  public Transform sortParent;
  public Transform sortBox;
  public Transform itemBox;
  public Button btnSortOk;
  public Transform tool;
  private Transform curTool;
  private const float deltaZ = 0.0001f;
  public Capturer capturer;
  public GameObject photoPreView;
  private Texture2D photoTex;
  private int score;
  public GameObject scoreLabel;//60/100
  public GameObject scoreSlider;
  public GameObject scoreStar;
  /// <summary>
  /// Counts clicks on non-reset items since the last category was opened. OnSortToggle sets it back
  /// to zero, and every third click awards 10 points.
  /// </summary>
  private int clickTimes;

  /// <summary>
  /// Step passed to ScrollOffsetY by the top button and negated by the bottom button.
  /// </summary>
  float offsetY = 20;
  /// <summary>
  /// Lower-cased name of the category currently listed, read by OnClickItem.
  /// </summary>
  string sortName;
  /// <summary>
  /// Last item applied in the current category. ShowItems declares a local with the same name, so
  /// only OnClickItem sets this field.
  /// </summary>
  int itemIndex;

  protected override void Start() {
    ModuleManager.Instance.EnterModule("dailycare1.0_core_makeup");
    base.Start();

    Breath(leadGirl.gameObject);

    AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("4 - makeup"));

    // Fills the item list before any category is picked. "shoes" matches no case in SetItemType,
    // so GameData's itemType stays as it was.
    ShowItems("shoes");

    //初始lock
    initLock(sortParent.gameObject, ItemType.eNull);

    AddToolDragActions();
    AddListener();

    ShowLoading();
  }

  protected override void LoadEnd() {
    // Range(1, 10) returns an integer from 1 to 9. The even results 2, 4, 6 and 8 pick the red
    // character (4 in 9), and the five odd results pick the dark one.
    if (UnityEngine.Random.Range(1, 10) % 2 == 0) {
      SetPositonX(redGirl.transform, -1);
      Say(redGirl, "makeup 1", dialogRed, "meangirl_dark_makeup");
      // The character that is not speaking is removed from the scene.
      DestroyImmediate(darkGirl.gameObject);
    } else {
      Say(darkGirl, "makeup 2", dialogDark, "meangirl_dark_makeup");
      SetPositonX(darkGirl.transform, -1);
      DestroyImmediate(redGirl.gameObject);
    }
  }

  /// <summary>
  /// After the dialogue, the sort box opens and the lead character slides to local x 1.06 over one
  /// second.
  /// </summary>
  protected override void OnSpeakEnd() {
    ShowSortBox();
    ShowTopItems(topItems);
    leadGirl.transform.DOLocalMoveX(1.06f, 1);
  }

  protected override LevelupType GetLevelupType() {
    return LevelupType.eBeauty;
  }

  void Update() {
    // Lets the makeup player paint every frame, including while a tool is held in handlePen.
    player.Draw();
  }

  public void OnBtnMap() {
    UIManager.instance.LockScreen();
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    SceneManager.LoadScene("Map");
  }

  public void OnBtnTakePhoto() {
    // The capturer is active only for the duration of this call.
    capturer.gameObject.SetActive(true);
    UIManager.instance.LockScreen(1f);
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_camera.mp3"));
    var tex = capturer.TakePhoto();
    {
      // Destroys the earlier photo's texture before swapping in the new sprite; the preview's
      // own sprite before the first photo is a project asset and is kept.
      if (photoTex != null) {
        DestroyImmediate(photoTex);
      }
      photoTex = tex;
      // The sprite covers the whole captured texture, with its pivot at the centre.
      var showSprite = Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), new Vector2(0.5f, 0.5f));
      photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite = showSprite;
      // The saved file's path is handed to ShareUI, so sharing uses the saved image rather than
      // the in-memory texture.
      var path = GameData.instance.getPhotoSaveToSharePath();
      capturer.Save(path);
      var ctl = photoPreView.GetComponent<ShareUI>();
      ctl.shareImgPath = path;
      UIManager.instance.ShowDialog(photoPreView);
    }
    capturer.gameObject.SetActive(false);
  }

  public void OnOk(Button btn) {
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    // The button stays disabled until the scheduled check below, which waits as long as the
    // one-second box slides.
    btn.interactable = false;
    HideItemBox();
    ShowSortBox();

    //doanim tool back to
    if (curTool != null) {
      // Sends the active tool off to world x 7.68, then hides it and clears curTool once the move
      // ends.
      curTool.DOMove(new Vector3(7.68f, 0f, 0f), 1).OnComplete(() => {
        curTool.gameObject.SetActive(false);
        curTool = null;
      });
    }


    // After one second, re-enables the button and passes decoedSort to CheckSortBox with offset
    // (0, 42). ShowBtnOk runs only when AllDecorated reports true.
    ScheduleManager.Schedule(() => {
      btn.interactable = true;
      CheckSortBox(sortParent, decoedSort, new Vector2(0, 42f));
      if (AllDecorated(decoedSort)) {
        ShowBtnOk();
      }
    }, 1f);
  }

  /// <summary>
  /// Maps each category to a 1-based position. initLock subtracts one to get the lock index of each
  /// sort button.
  /// </summary>
  Dictionary<string, int> decoSort = new Dictionary<string, int>()
  {
    {"brow", 1},
    {"eyeline", 2},
    {"eyeshadow", 3},
    {"eyelash", 4},
    {"blusher", 5},
    {"mouth", 6},
    {"pupil", 7},
    {"hair", 8},
  };

  /// <summary>
  /// ShowItemBox sets an entry to true when that category is opened, even if no item is applied.
  /// </summary>
  Dictionary<string, bool> decoedSort = new Dictionary<string, bool>()
  {
    {"brow", false},
    {"eyeline", false},
    {"eyeshadow", false},
    {"eyelash", false},
    {"blusher", false},
    {"mouth", false},
    {"pupil", false},
    {"hair", false},
  };

  public void OnBtnTop(Button btn) {
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    // Which list scrolls depends on the button's parent name. A parent other than ItemBox or
    // SortBox does nothing.
    if (btn.transform.parent.gameObject.name == "ItemBox") {
      ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), offsetY);
    }
    else if (btn.transform.parent.gameObject.name == "SortBox") {
      ScrollRectHelper.instance.ScrollOffsetY(sortScrollRect.GetComponent<RectTransform>(), sortItemsParent.GetComponent<RectTransform>(), offsetY);
    }
  }

  public void OnBtnBottom(Button btn) {
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    if (btn.transform.parent.gameObject.name == "ItemBox") {
      ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), -offsetY);
    }
    else if (btn.transform.parent.gameObject.name == "SortBox") {
      ScrollRectHelper.instance.ScrollOffsetY(sortScrollRect.GetComponent<RectTransform>(), sortItemsParent.GetComponent<RectTransform>(), -offsetY);
    }
  }

  void ShowSortBox() {
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
    // Slides in to leftScrollItemsPosX over one second.
    sortBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1);
    sortBox.gameObject.SetActive(true);
  }

  void HideSortBox() {
    // The box is deactivated only after it has slid off to x −1000, so it stays visible while it
    // moves.
    sortBox.GetComponent<RectTransform>().DOAnchorPosX(-1000, 1).OnComplete(() => {
      sortBox.gameObject.SetActive(false);
    });
  }

  /// <summary>
  /// Rebuilds the list for the category and marks it as opened. Once the slide-in ends, it scrolls
  /// the list back to the top.
  /// </summary>
  void ShowItemBox(string sortName) {
    ShowItems(sortName);
    decoedSort[sortName] = true;
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
    itemBox.gameObject.SetActive(true);
    itemBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1).OnComplete(() => {
      ScrollItems();
    });
  }

  void HideItemBox() {
    itemBox.GetComponent<RectTransform>().DOAnchorPosX(-1000, 1).OnComplete(() => {
      // btnSortOk becomes usable again only after the item box has fully left.
      btnSortOk.interactable = true;
      itemBox.gameObject.SetActive(false);
    });
  }

  void initLock(GameObject itemParent, ItemType type) {
    foreach (Transform go in itemParent.transform) {
      var gameObject = go.gameObject;
      lockItem(gameObject, type, decoSort[gameObject.name] - 1);
    }
  }

  /// <summary>
  /// Reuses the object's click handle or adds one. Clicks are routed to OnSortToggle.
  /// "Canvas/ShopCanvas" must exist, or reading its transform throws.
  /// </summary>
  void lockItem(GameObject go, ItemType type, int idx) {
    var handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
    if (handle == null) {
      handle = go.AddComponent<ScrollRectItemClickHandle>();
    }
    var popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
    handle.popCanvas = popCanvas.transform;
    handle.OnClick = OnSortToggle;
    handle.InitLock(type, idx, false);
  }

  /// <summary>
  /// Sets GameData's itemType from the category name. Names not listed leave it unchanged.
  /// </summary>
  void SetItemType(string pSortName) {
    switch (pSortName) {
      case "blusher": GameData.instance.itemType = ItemType.eMakeupBlusher; break;
      case "brow": GameData.instance.itemType = ItemType.eMakeupBrow; break;
      case "eyelash": GameData.instance.itemType = ItemType.eMakeupEyelash; break;
      case "eyeline": GameData.instance.itemType = ItemType.eMakeupEyeline; break;
      case "eyeshadow": GameData.instance.itemType = ItemType.eMakeupEyeshadow; break;
      case "mouth": GameData.instance.itemType = ItemType.eMakeupMouth; break;
      case "pupil": GameData.instance.itemType = ItemType.eMakeupPupil; break;
      case "hair": GameData.instance.itemType = ItemType.eMakeupHair; break;
    }
  }

  /// <summary>
  /// Asks GetIconSprite for index 0, 1, 2 and so on, and stops at the first missing sprite. Index 0
  /// is always the reset icon.
  /// </summary>
  void ShowItems(string pSortName) {
    SetItemType(pSortName);
    sortName = pSortName.ToLower();
    Debug.Log("sortName: " + sortName);
    UIManager.DestroyChildren(itemsParent);
    // The three counters always advance together, so each item's name, lock index and icon index
    // are the same number.
    int index = 0, colIndex = 0, itemIndex = 0;

    while (true) {
      var icon = GetIconSprite(sortName, index);
      if (icon != null) {
        var go = Object.Instantiate(scrollItem.gameObject);
        var tr = go.transform;
        tr.SetParent(itemsParent);
        tr.localScale = Vector3.one;
        // Naming each item by its index lets OnClickItem recover it with int.Parse.
        go.name = colIndex.ToString();
        go.SetActive(true);
        tr.Find("Icon").GetComponentInChildren<Image>().sprite = icon;
        tr.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

        if(sortName == "pupil")
        {
          var tpos = tr.Find("Icon").transform.position;
          tr.Find("Icon").transform.position = new Vector3(0, tpos.y, tpos.z);
        }

        var handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
        if (handle == null) {
          handle = go.AddComponent<ScrollRectItemClickHandle>();
        }
        var popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
        handle.popCanvas = popCanvas.transform;
        handle.OnClick = OnClickItem;
        // The lock state is keyed on the current itemType and the item's index.
        handle.InitLock(GameData.instance.itemType, itemIndex);

        index++;
        colIndex++;
        itemIndex++;
      }
      else {
        break;
      }
    }

    // The container height is count × (cell height + spacing) plus top and bottom padding. For
    // example, 5 items with 100 cells, 10 spacing and 10+10 padding give 5 × 110 + 20 = 570.
    var gridLayout = itemsParent.GetComponent<GridLayoutGroup>();
    var rect = itemsParent.GetComponent<RectTransform>();
    rect.sizeDelta = new Vector2(gridLayout.cellSize.x,
                                 colIndex * (gridLayout.cellSize.y + gridLayout.spacing.y)
                                  + gridLayout.padding.top + gridLayout.padding.bottom);
    Vector2 pivot = new Vector2(0f, 0.5f);
    rect.pivot = pivot;
    rect.anchorMin = pivot;
    rect.anchorMax = pivot;
  }

  /// <summary>
  /// True when the child lies horizontally inside the rect, with 5 units of slack on each side.
  /// Corner 0 is bottom-left and corner 2 is top-right.
  /// </summary>
  bool FullVisible(Transform subRect, Transform rect) {
    bool res = false;
    Vector3[] subWorldCorners = new Vector3[4];
    Vector3[] rectWorldCorners = new Vector3[4];
    subRect.GetComponent<RectTransform>().GetWorldCorners(subWorldCorners);
    rect.GetComponent<RectTransform>().GetWorldCorners(rectWorldCorners);

    if (subWorldCorners[0].x > rectWorldCorners[0].x - 5f && subWorldCorners[2].x < rectWorldCorners[2].x + 5f) {
      res = true;
    }
    return res;
  }

  /// <summary>
  /// Same test as FullVisible, but on the vertical axis.
  /// </summary>
  bool FullVisibleV(Transform subRect, Transform rect) {
    bool res = false;
    Vector3[] subWorldCorners = new Vector3[4];
    Vector3[] rectWorldCorners = new Vector3[4];
    subRect.GetComponent<RectTransform>().GetWorldCorners(subWorldCorners);
    rect.GetComponent<RectTransform>().GetWorldCorners(rectWorldCorners);

    if (subWorldCorners[0].y > rectWorldCorners[0].y - 5f && subWorldCorners[2].y < rectWorldCorners[2].y + 5f) {
      res = true;
    }

    return res;
  }


  public void OnSortToggle(GameObject toggle) {
    // Toggles report both on and off changes, and only the switch-on is acted upon.
    if (toggle.GetComponent<Toggle>().isOn == false) {
      return;
    }
    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
    HideSortBox();
    ShowItemBox(toggle.gameObject.name);
    clickTimes = 0;
    switch (toggle.gameObject.name) {
      case "brow":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("New eyebrow shape"));
        break;
      case "eyeline":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Cool eyeliners"));
        break;
      case "eyeshadow":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Which eye shadow should I pick"));
        break;
      case "eyelash":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("This one looks good"));
        break;
      case "blusher":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Some blush will light up your face"));
        break;
      case "mouth":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Is this a new lipstick"));
        break;
      case "pupil":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("I like this one"));
        break;
      case "hair":
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Change my makeup style"));
        break;
    }
  }

  /// <summary>
  /// Scrolls the rebuilt item list back to the top through ScheduleManager.
  /// </summary>
  void ScrollItems() {
    ScheduleManager.Schedule(() => {
      ScrollRectHelper.instance.ScrollToTop(scrollRect.GetComponent<RectTransform>(),
        itemsParent.GetComponent<RectTransform>());
    });
  }

  protected void OnClickItem(GameObject clickedItem) {
    // The item's name is its index, set when ShowItems built it.
    int index = int.Parse(clickedItem.name);
    var lockItemIndex = index;
    // The item is applied only if it sits fully inside the visible list vertically and CheckRights
    // allows that index. Otherwise the click is only flagged on its handle.
    if (FullVisibleV(clickedItem.transform, scrollRect) && IapManagerBase.instance.CheckRights(GameData.instance.itemType, lockItemIndex)) {
      itemIndex = index;
      PrepareMakeup(sortName, itemIndex);
      // Reset clicks (index 0) never count. Clicks 3, 6, 9 and so on each send a star worth 10
      // points and play the tool voice-over.
      if (index > 0) {
        clickTimes += 1;
        if (clickTimes % 3 == 0) {
          AddScore(10, clickedItem);
          AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(toolVo));
          Feedback(leadGirl);
        }
      }
      PlayItemSelectionSound();
    }
    else {
      var handle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
      handle.clicked = true;
    }
  }

  /// <summary>
  /// Builds a Resources path from the category and index. Hair uses no separator and at least one
  /// digit (for example hair3 or hair12), and other categories use an underscore and two digits
  /// (for example mouth_07). Index 0 is replaced by the reset icon. A missing resource returns
  /// null, which ends the loop in ShowItems.
  /// </summary>
  private Sprite GetIconSprite(string sortName, int index) {
    string path = "ui/UIicon/1/";
    if (sortName == "hair") {
      path += sortName + string.Empty + string.Format("{0}", index.ToString("D1"));
    }
    else {
      path += sortName + "_" + string.Format("{0}", index.ToString("D2"));
    }
    if (index == 0) {
      path = "ui/UIBar/RESET";
    }
    if (string.IsNullOrEmpty(path)) {
      return null;
    }
    return Resources.Load<Sprite>(path);
  }

  void AddToolDragActions() {
    // Every child of tool must carry a SpriteDrag, or the registration throws.
    foreach (Transform child in tool.transform) {
      AddDragActions(child.gameObject);
    }
  }

  protected void AddDragActions(GameObject go) {
    go.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginDragAction;
    go.GetComponent<SpriteDrag>().OnDragAction += OnDragAction;
    go.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDragAction;
    go.GetComponent<SpriteDrag>().OnPrevBeginDragAction += OnPrevBeginDragAction;
  }

  protected void OnPrevBeginDragAction(SpriteDrag drag) {
  }

  /// <summary>
  /// Picking up a tool hides its glow and makes it the player's pen. It also resets the player's
  /// state for that tool's name. Eyeshadow additionally closes the character's eyes and shows its
  /// canvas.
  /// </summary>
  protected void OnBeginDragAction(SpriteDrag drag) {
    Use(drag.gameObject);
    player.handlePen = drag.gameObject;
    player.Reset(drag.gameObject.name);
    switch (drag.gameObject.name) {
      case "eyeshadow":
        BreathAndCloseEye(leadGirl.gameObject);
        player.ShowEyeshadowCanvas();
        break;
    }
  }

  protected void OnDragAction(SpriteDrag drag) {
  }

  /// <summary>
  /// Dropping a tool restarts its pulse and clears the pen. For eyeshadow, it reverses the eye
  /// closing and hides the canvas.
  /// </summary>
  protected void OnEndDragAction(SpriteDrag drag) {
    Wait(drag.gameObject);
    player.handlePen = null;
    switch (drag.gameObject.name) {
      case "eyeshadow":
        Breath(leadGirl.gameObject);
        player.HideEyeshadowCanvas();
        break;
    }
  }

  /// <summary>
  /// Stores the choice in GameData, then either resets or applies the category.
  /// </summary>
  void PrepareMakeup(string sortName, int itemIndex) {
    GameData.instance.SetMakeup(sortName, itemIndex);

    // Index 0 resets the category, with extra resets for brow, mouth and eyelash. It also sends
    // any active tool off screen as OnOk does.
    if (itemIndex == 0) {
      player.Reset(sortName);
      if (sortName == "brow") {
        player.ResetBrow();
      }
      else if (sortName == "mouth") {
        player.ResetMouth();
      }
      else if (sortName == "eyelash") {
        player.ResetEyelash();
      }
      if (curTool != null) {
        curTool.DOMove(new Vector3(7.68f, 0f, 0f), 1).OnComplete(() => {
          curTool.gameObject.SetActive(false);
          curTool = null;
        });
      }
    }
    else if (itemIndex > 0) {
      // Applies the item, then shows the tool whose child name matches the category, if there is
      // one.
      player.Makeup(sortName, itemIndex);
      var trans = tool.Find(sortName);
      if (trans != null) {
        trans.gameObject.SetActive(true);
        if (sortName == "mouth") {
          // The mouth tool image follows the item, so item 3 loads mouth_03.png.
          trans.GetComponent<DynamicAsset>().url = string.Format("game/Stage1/tools/mouth_{0}.png", itemIndex.ToString("D2"));
        }
        // The tool becomes draggable and is tracked as curTool only after its half-second slide to
        // local x 2 ends.
        trans.DOLocalMoveX(2f, 0.5f).OnComplete(() => {
          InteractionUtile.instance.EnableDragAndCollider(trans.gameObject);
          curTool = trans;
          Wait(trans.gameObject);
        });
      }
    }
  }

  void Use(GameObject t) {
    t.transform.Find("light").gameObject.SetActive(false);
  }

  void Wait(GameObject t) {
    // Kills existing tweens first so the pulses do not stack. The scale then loops forever between
    // 1 and 1.3, and the glow turns on.
    t.transform.DOKill();
    float s = 1.3f;
    t.transform.localScale = Vector3.one;
    t.transform.DOScale(new Vector3(s, s, s), 1).SetLoops(-1, LoopType.Yoyo).SetDelay(0);
    t.transform.Find("light").gameObject.SetActive(true);
  }

  protected void ShowScore(int score) {
    // Adds the points and clamps the total to the range 0 to 100. For example, 95 + 10 becomes
    // 100. EnableStar is called on every call that reaches the cap.
    this.score += score;
    if (this.score >= 100) {
      this.score = 100;
      GameData.instance.EnableStar();
    }
    else if (this.score < 0) {
      this.score = 0;
    }

    // The label and the slider both show the clamped total, the slider as a fraction (60 becomes
    // 0.6).
    scoreLabel.GetComponent<Text>().text = this.score + "/100";
    scoreSlider.GetComponent<Slider>().value = this.score / 100f;
  }

  protected void AddScore(int score, GameObject go = null) {
    // With a source object, a star flies from it to scoreStar for one second, and the score
    // updates only on arrival. Without one, the score changes at once.
    if (go != null) {
      var star = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/star"));
      star.transform.position = go.transform.position;
      star.transform.localScale = Vector3.one;
      var from = scoreStar.transform.position;
      star.transform.DOMove(from, 1).OnComplete(() => {
        DestroyImmediate(star);
        ShowScore(score);
      });
    }
    else {
      ShowScore(score);
    }
  }
}
