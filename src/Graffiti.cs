/*
 * Drives a street-wall scene in two phases: first cleaning the wall through a fixed chain of
 * tools, then decorating it from category and item lists. After the opening dialogue, each
 * finished cleaning step slides its tool out and the next one in (cleaner, towel, brush, trashcan
 * with trash, mop). The shared painter and checker arrays are refilled for each scrubbing stage.
 * When the mop stage completes, the sort box opens. Picking a category fills an item list whose
 * clicks go through Decorate, which recolors or swaps the wall, graffiti, pattern or spray paint
 * and records choices in GameData. Every third accepted pick adds 10 points toward a 100-point
 * cap, and leaving the scene writes the spray drawing to a PNG file.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections.Generic;

public class Graffiti :  BaseLayer {
	public Canvas cavas;
	public Transform topItems;
	public GameObject dialogRed;
	public Animator redGirl;
	/// <summary>
	/// scrollRect, scrollItem and itemsParent make up the vertical category item list: the
	/// viewport, the template row and the grid content that ShowItems rebuilds.
	/// </summary>
	public Transform scrollRect;
	public Transform scrollItem;
	public Transform itemsParent;

	/// <summary>
	/// The sub list is a horizontal strip; ShowSubItems fills subItemsParent and sizes it by width
	/// rather than height.
	/// </summary>
	public Transform subScrollRect;
	public Transform subScrollItem;
	public Transform subItemsParent;

	public Transform sortParent;

	public Transform sortBox;
	public Transform itemBox;
	public Transform subItemBox;

	public Button btnSortOk;

	public GameObject oldGraffiti;
	public GameObject cleaner;
	public GameObject towel;
	public GameObject brush;
	public GameObject trashcan;
	public GameObject mop;
	/// <summary>
	/// The brush scrubs the brokwall pieces and the mop scrubs the ash pieces; each piece carries a
	/// RenderTexturePainter and a PaintCompleteChecker. The trash pieces are dragged into the
	/// trashcan and destroyed there.
	/// </summary>
	public GameObject[] brokwall;
	public GameObject[] trash;
	public GameObject[] ash;
	public GameObject wall;
	public GameObject graffiti;
    public GameObject pattern;
    public GameObject aerosolPen;

    /// <summary>
    /// Painters and checkers for the current scrubbing stage, matched by index. TowelWater fills
    /// them from brokwall and OnOpenTrahcan refills them from ash. A slot set to null means that
    /// piece is done, and Update skips it.
    /// </summary>
    RenderTexturePainter[] painter;
    PaintCompleteChecker[] checker;

    public RenderTexturePainter aerosolPainter;
	/// <summary>
	/// Set while the brush or mop is being dragged; Update only scrubs while one of them is
	/// non-null.
	/// </summary>
	GameObject handleBrush;
	GameObject handleMop;

    /// <summary>
    /// Last drag position, compared in OnDragAction to tell leftward from rightward movement.
    /// </summary>
    Vector3 prePos = Vector3.zero;
    /// <summary>
    /// The water steps use waterOffTime / repeatTime ticks: 3 / 0.1 = 30 ticks of 1/30 alpha each,
    /// so about 3 seconds of contact fades the water fully in or out.
    /// </summary>
    float waterOnTime = 3;
	float waterOffTime = 3;
	float repeatTime = 0.1f;
	/// <summary>
	/// Scroll distance for the list buttons; OnBtnTop passes it as is and OnBtnBottom passes it
	/// negated.
	/// </summary>
	float offsetY = 20;

	/// <summary>
	/// True once a spray can has finished sliding in; Update then treats presses as spray strokes
	/// instead of scrubbing.
	/// </summary>
	bool usingAerosol;

	/// <summary>
	/// Maps each category name to its lock index plus one; initLock subtracts one, so c gets 0 and
	/// aerosol gets 3. Every child of sortParent must be named with one of these keys.
	/// </summary>
	Dictionary<string, int> decoSort = new Dictionary<string, int>(){
		{"c",1},
		{"graffiti",2},
		{"pattern",3},
		{"aerosol",4}
	};

	/// <summary>
	/// Marks which categories have been opened. ShowItemBox sets an entry when a category opens,
	/// and OnOk shows the level button once all four are true.
	/// </summary>
	Dictionary<string, bool> decoedSort = new Dictionary<string, bool>(){
		{"c",false},
		{"graffiti",false},
		{"pattern",false},
		{"aerosol",false}
	};
	/// <summary>
	/// sortName holds the open category in lower case and subSortName the open color list, such as
	/// graffiti_3; Decorate switches on both.
	/// </summary>
	string sortName;
	string subSortName;
	/// <summary>
	/// itemIndex is the 1-based main item last applied; subItemIndex is the clicked sub row minus
	/// one.
	/// </summary>
	int itemIndex;
	/// <summary>
	/// Counts accepted sub-item clicks for scoring; it is reset whenever a main item is picked.
	/// </summary>
	int subItemClickTimes = 0;
	int subItemIndex;

	public Capturer capturer;
	public GameObject photoPreView;
	/// <summary>
	/// Texture behind the current photo preview sprite, kept so that the next photo can destroy it.
	/// </summary>
	Texture2D photoTex;

    public GameObject scoreStar;
    public GameObject scoreSlider;
    public GameObject scoreLabel;

    /// <summary>
    /// ShowScore clamps score to 0..100. clickTimes counts accepted main-item clicks and is reset
    /// when a category opens.
    /// </summary>
    int score = 0;
    int clickTimes = 0;

    /// <summary>
    /// handleAerosol is true only for a stroke that began off the UI. aerosolPenPos is the pen's
    /// resting position, which is restored when the stroke ends.
    /// </summary>
    bool handleAerosol = false;
    Vector3 aerosolPenPos;

    protected override void Start () {
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_graffiti",false);
		base.Start ();

		// Each tool is registered for drag callbacks, and every tool except the brush is disabled
		// at once. Each later stage enables the next tool after it slides in.
		AddDragActions (mop);
		InteractionUtile.instance.DisableDragAndCollider (mop);
		for (int i = 0; i < trash.Length; i++) {
			AddDragActions (trash [i]);
			InteractionUtile.instance.DisableDragAndCollider (trash [i]);
		}
		AddDragActions (brush);
		AddDragActions (towel);
		InteractionUtile.instance.DisableDragAndCollider (towel);
		AddDragActions (cleaner);
		InteractionUtile.instance.DisableDragAndCollider (cleaner);

        ScheduleManager.Schedule(() => { aerosolPainter.Init(); }, 0.1f, false, 1.0f);

		// Start calls ShowItems directly rather than ShowItemBox, so no decoedSort entry is
		// marked. "shoes" matches no branch of SetItemType, so GameData.itemType keeps its
		// previous value and icons are looked up as shoes_N.
		ShowItems ("shoes");

		// The four category toggles under sortParent get video locks indexed from decoSort, with
		// OnSortToggle as their click action.
		initLock (sortParent.gameObject, ItemType.eNull);

        AddListener();
        AddStartGameListener();

        ShowLoading(-1);
	}

    public override void StartGame()
    {
        // Returns early unless loading has finished, the game is unlocked and it has not started
        // yet. LoadEnd calls this method, so a start requested before loading completes is tried
        // again there.
        if (gameStarted || !loadEnd ||  !gameUnlocked)
        {
            return;
        }

        base.StartGame();
        SetPositonX(redGirl.transform, -1);
        Say(redGirl, "street 1", dialogRed, "meangirl_dark_street");
    }

    protected override void LoadEnd()
    {
        base.LoadEnd();
        StartGame();
    }

    protected override void OnSpeakEnd ()
	{
		// Freezes the speaker's animation, then in the scheduled step shows the top bar and slides
		// the cleaner in. The cleaner's drag is enabled only when the slide finishes, and the
		// finger hint runs from the cleaner toward the world origin.
		redGirl.speed = 0;
		ScheduleManager.Schedule (() => {
			ShowTopItems (topItems);
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"), 1);
			cleaner.transform.DOLocalMoveX (2, 1).OnComplete (delegate() {
				InteractionUtile.instance.EnableDragAndCollider (cleaner);
				FingerScript.doMoveFinger (finger.transform, cleaner.transform.position, Vector3.zero, 1.4f);
			});

		}, 0.5f, false, 1.0f);
	}

    protected override LevelupType GetLevelupType()
    {
        return LevelupType.eStyle;
    }

    /// <summary>
    /// Runs one of two input modes each frame: scrubbing while a brush or mop is held, otherwise
    /// spray painting if a can is active. Because of the else-if, spray input is ignored while a
    /// scrubbing tool is being dragged.
    /// </summary>
    void Update () {
        Vector3 userPos = Vector3.zero;
        if (handleBrush != null || handleMop != null)
        {
            if (Input.GetMouseButton(0))
            {
                if (handleBrush != null)
                {
                    // The painters are driven by the tool's nib child in screen space, not by the
                    // pointer, so the paint follows the tool's tip.
                    userPos = Camera.main.WorldToScreenPoint(handleBrush.transform.Find("nib").transform.position);
                }
                else if (handleMop != null)
                {
                    userPos = Camera.main.WorldToScreenPoint(handleMop.transform.Find("nib").transform.position);

                }

                // Each frame the nib point is fed to every unfinished painter and its checker.
                // When a checker reports 50% coverage, the piece shows its completed state and its
                // slot is cleared so later frames skip it. OnComplete then checks whether the
                // whole stage is over.
                for (int i = 0; i < painter.Length; i++)
                {
                    if (painter[i] != null && painter[i].isInited)
                    {
                        painter[i].Drawing(userPos, null, false);
                    
                        checker[i].Drawing(userPos, null);

                        if (checker[i].Progress >= 0.5f)
                        {
                            painter[i].ShowScribbleComplete();
                            painter[i] = null;
                            OnComplete(i);
                        }
                    }
                }
            }


            // Release ends the current stroke on each piece still in play; finished slots are null
            // and are skipped.
            if (Input.GetMouseButtonUp(0))
            {
                for (int i = 0; i < painter.Length; i++)
                {
                    if (painter[i] != null)
                    {
                        painter[i].EndDraw();
                        checker[i].EndDraw();
                    }
                }
            }
        }          
        else if (usingAerosol)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // isOnUI is cleared only for the CheckMouseOnUI call and restored afterwards, so
                // the check judges this press without leaving the shared flag changed.
                bool isOnUItemp = InputUtil.isOnUI;
                InputUtil.isOnUI = false;

                // A stroke only starts if the press is not on UI. handleAerosol then stays true
                // until release, so dragging over UI later in the stroke still paints.
                if (!InputUtil.CheckMouseOnUI())
                {
                    handleAerosol = true;
                }

                InputUtil.isOnUI = isOnUItemp;
                if (aerosolPainter && handleAerosol)
                {
                    SetPenPos();
                    // The spray point is 104 screen pixels above the pointer, while SetPenPos
                    // places the pen at the pointer itself.
                    aerosolPainter.Drawing(Input.mousePosition + new Vector3(0, 104.0f, 0), null, false);
                    AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("tint_use"), 1, true);

                }
            }

            if (Input.GetMouseButton(0) && aerosolPainter && handleAerosol)
            {
                SetPenPos();
                aerosolPainter.Drawing(Input.mousePosition + new Vector3(0, 104.0f, 0), null, false);
            }
            
            // On release the stroke ends, the pen returns to the position saved when it slid in,
            // and the looping spray sound stops. handleAerosol is cleared even for a press that
            // began on UI.
            if (Input.GetMouseButtonUp(0))
            {
                if (aerosolPainter && handleAerosol)
                {
                    aerosolPainter.EndDraw();
                    aerosolPen.transform.position = aerosolPenPos;
                    AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("tint_use"));
                }

                handleAerosol = false;
            }
        }
    }

	/// <summary>
	/// SaveAerosol runs before LoadScene, while aerosolPainter and its render texture still belong
	/// to the live scene.
	/// </summary>
	public void OnBtnMap(){
		UIManager.instance.LockScreen(1f);
		SaveAerosol ();
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1);
		SceneManager.LoadScene ("Map");
	}

	/// <summary>
	/// Saves the spray drawing after the base level-complete handling; the button is disabled for a
	/// second so repeated presses are blocked.
	/// </summary>
	public override void OnLevelOK(Button btn){
		InteractionUtile.instance.DisableButton (btn, 1f);
		base.OnLevelOK (btn);
        SaveAerosol ();
	}

	public void OnBtnTakePhoto(){
		UIManager.instance.LockScreen (1f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_camera.mp3"), 1);
		Texture2D photo = capturer.TakePhoto ();
		// The preview's previous photo texture is destroyed before the new sprite replaces it, so
		// repeated photos don't pile up textures; the preview's own sprite is an asset and stays.
		if (photoTex != null) {
			DestroyImmediate (photoTex);
		}
		photoTex = photo;
		Sprite tmp = Sprite.Create (photo, new Rect (Vector2.zero, new Vector2 (photo.width, photo.height)), new Vector2(0.5f,0.5f));
		photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite = tmp;
		string path = GameData.instance.getPhotoSaveToSharePath();
		capturer.Save (path);
		photoPreView.GetComponent<ShareUI>().shareImgPath = path;
		UIManager.instance.ShowDialog(photoPreView);
	}

    void SetPenPos()
    {
        // The pen only moves when the pointer is more than 100 pixels from the left screen edge;
        // presses nearer the edge leave it where it was. z is zeroed so the pen stays on the 2D
        // plane.
        if (Input.mousePosition.x > 100)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            aerosolPen.transform.position = pos;
        }
    }

	void OnComplete(int idx)
	{
		// The stage is over only when every painter slot is null. handleBrush or handleMop tells
		// which stage it was, because Update only scrubs while one of them is set.
		bool allComplete = true;
		for (int i = 0; i < painter.Length; i++)
		{
			if (painter [i] != null) {
				allComplete = false;
			}
		}
		if (allComplete) {
			// End of the brush stage: the brush stops its effects and leaves. The trashcan then
			// slides in, and every trash piece becomes draggable with its arrow shown.
			if (handleBrush) {
				handleBrush.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop();
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("aftershavecream_use"));
				InteractionUtile.instance.DisableDragAndCollider (brush);
				UIManager.instance.ExitScene (brush, UIManager.Direction.Right);
				handleBrush = null;
				trashcan.transform.DOLocalMoveX (-2.78f, 1).OnComplete (delegate() {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("trash can in"));
					for (int i = 0; i < trash.Length; i++) {
						InteractionUtile.instance.EnableDragAndCollider (trash [i]);
						trash [i].transform.Find ("arrow").gameObject.SetActive (true);
					}
					FingerScript.doMoveFinger (finger.transform, trash [0].transform.position, trashcan.transform.position, 1.4f);
				});
			} else if (handleMop) {
				handleMop.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop ();
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("blusher_use"));
                InteractionUtile.instance.DisableDragAndCollider (mop);
				handleMop = null;
				UIManager.instance.ExitScene (mop,UIManager.Direction.Right);
				ShowSortBox ();
			}
		}
	}
		
	/// <summary>
	/// Each object must carry a SpriteDrag. All four of its callbacks route to the shared handlers
	/// below, which switch on the object's name.
	/// </summary>
	protected void AddDragActions(GameObject go)
	{
		go.GetComponent<SpriteDrag> ().OnBeginDragAction += OnBeginDragAction;
		go.GetComponent<SpriteDrag> ().OnDragAction += OnDragAction;
		go.GetComponent<SpriteDrag> ().OnEndDragAction += OnEndDragAction;
		go.GetComponent<SpriteDrag> ().OnPrevBeginDragAction += OnPrevBeginDragAction;
	}

	protected void OnPrevBeginDragAction(SpriteDrag drag)
	{
	}

	protected void OnBeginDragAction(SpriteDrag drag)
	{
		// prePos starts at the grab point, so the first OnDragAction compares against it.
		prePos = drag.gameObject.transform.position;
		switch (drag.gameObject.name) {
		case "cleaner":
            FingerScript.HideFinger(finger);
            drag.gameObject.transform.Find ("water").GetComponent<ParticleSystem> ().Play();
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("medical_needle_use"), 1, true);
            break;
		case "towel":
            FingerScript.HideFinger(finger);
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("blusher_use"), 1, true);
            break;
		case "brush":
            FingerScript.HideFinger(finger);
            // Setting handleBrush or handleMop here is what lets Update start scrubbing;
            // OnEndDragAction clears them again.
            handleBrush = drag.gameObject;
			drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Play();
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("aftershavecream_use"), 1, true);
            break;
		case "mop":
            FingerScript.HideFinger(finger);
            drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Play();
			handleMop = drag.gameObject;
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("blusher_use"), 1, true);
            break;
		default:
			break;
		}
        // Trash pieces are matched by a name fragment because there are several of them.
        if (drag.gameObject.name.Contains("trash"))
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("comb_pick"));
        }

    }

	protected void OnDragAction(SpriteDrag drag)
	{
		switch(drag.gameObject.name)
		{
		case "cleaner":
		case "towel":
			break;
		case "brush":
			// Direction is the change in x since the previous drag call. Moving left shows the
			// left child and hides the right one; standing still counts as moving right.
			Vector3 tmp = drag.transform.position;
			if (tmp.x < prePos.x) {
                    drag.transform.Find("left").gameObject.SetActive(true);
                    drag.transform.Find("right").gameObject.SetActive(false);
                }
			else{
                    drag.transform.Find("left").gameObject.SetActive(false);
                    drag.transform.Find("right").gameObject.SetActive(true);
                }
			break;
		case "mop":
			// The mop swaps its sprite path by direction in the same way; moving left picks mop3.
			if (drag.transform.position.x < prePos.x)
				drag.GetComponent<DynamicAsset>().url = "game/Stage3/mop3.png";
			else
				drag.GetComponent<DynamicAsset>().url = "game/Stage3/mop1.png";
			break;
		default:
			break;
		}
		// Updating prePos on every call makes the direction frame-to-frame rather than relative to
		// where the drag began.
		prePos = drag.gameObject.transform.position;
	}

	protected void OnEndDragAction(SpriteDrag drag)
	{
		// Dropping a tool stops its sound and effects. For the brush and mop it also clears the
		// handle so Update stops scrubbing, while painter progress is kept.
		switch (drag.gameObject.name) {
		case "cleaner":
            drag.gameObject.transform.Find("water").GetComponent<ParticleSystem>().Stop();
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("medical_needle_use"));
            break;
		case "towel":
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("blusher_use"));
            break;
		case "brush":
                handleBrush = null;
			drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop();
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("aftershavecream_use"));
                break;
		case "mop":
			handleMop = null;
			drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop();
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("blusher_use"));
                break;
		default:
			break;
		}
	}
	//cleaner
	void SprayWater()
	{
		// Called every 0.1 s while the cleaner overlaps the old graffiti. Each call raises the
		// water overlay's alpha by 1/30; from 0 that takes 30 calls, about 3 seconds of contact.
		// Progress survives leaving and re-entering because it is held in the sprite's alpha.
		GameObject water = oldGraffiti.transform.Find ("water").gameObject;
		Color tmpColor = water.GetComponent<SpriteRenderer> ().color;
		Debug.Log ("OnTowelIn.color: "+tmpColor.a);
        // At full alpha the repeat cancels itself and the cleaner leaves. The towel then slides in
        // and becomes draggable after the slide.
        if (tmpColor.a >= 1)
        {
            CancelInvoke("SprayWater");
            cleaner.transform.Find("water").GetComponent<ParticleSystem>().Stop();
            InteractionUtile.instance.DisableDragAndCollider(cleaner);
            UIManager.instance.ExitScene(cleaner, UIManager.Direction.Right);
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("medical_needle_use"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("towel in"));
            towel.transform.DOLocalMoveX(2, 1).OnComplete(delegate ()
            {
                FingerScript.doMoveFinger(finger.transform, towel.transform.position, Vector3.zero, 1.4f);
                InteractionUtile.instance.EnableDragAndCollider(towel);
            });
        }
        else
        {
            // DOFade with zero duration sets the alpha at once.
            water.GetComponent<SpriteRenderer>().DOFade(tmpColor.a + 1f / (waterOffTime / repeatTime), 0);
        }
	}
	//towel
	void TowelWater()
	{
		// The reverse of SprayWater, called every 0.1 s while the towel overlaps: the water alpha
		// and the old graffiti alpha each drop by 1/30. Fully wet water at alpha 1 is gone after
		// about 30 calls.
		GameObject water = oldGraffiti.transform.Find ("water").gameObject;
		Color tmpColor = water.GetComponent<SpriteRenderer> ().color;
		Debug.Log ("OnTowelIn.color: "+tmpColor.a);
		// The 0.01 threshold absorbs float rounding from repeated 1/30 steps, which may not land
		// exactly on 0.
		if (tmpColor.a <= 0.01) {
			CancelInvoke ("TowelWater");
			water.SetActive (false);
			InteractionUtile.instance.DisableDragAndCollider (towel);
			UIManager.instance.ExitScene (towel, UIManager.Direction.Right);
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("blusher_use"));

            oldGraffiti.GetComponent<SpriteRenderer> ().DOFade (0.00f, 0);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
            brush.transform.DOLocalMoveX (2, 1).OnComplete (delegate() {
				// The painter and checker arrays are built only after the brush has slid in, so
				// Update has nothing to scrub before then. Index i of both arrays belongs to
				// brokwall[i].
				painter = new RenderTexturePainter[brokwall.Length];
				checker = new PaintCompleteChecker[brokwall.Length];
				for (int i = 0; i < painter.Length; i++) {

					painter [i] = brokwall [i].GetComponent<RenderTexturePainter> ();
					checker[i] = brokwall[i].GetComponent<PaintCompleteChecker>();
				}
				InteractionUtile.instance.EnableDragAndCollider (brush);
				FingerScript.doMoveFinger (finger.transform, brush.transform.position, Vector3.zero, 1.4f);
			});
		} else {
			water.GetComponent<SpriteRenderer> ().color = new Color (tmpColor.r, tmpColor.g, tmpColor.b, tmpColor.a - 1f / (waterOffTime / repeatTime));

			tmpColor = oldGraffiti.GetComponent<SpriteRenderer> ().color;
			oldGraffiti.GetComponent<SpriteRenderer> ().DOFade (tmpColor.a - 1f / (waterOffTime / repeatTime), 0);
		}
	}

	/// <summary>
	/// Destroyed trash objects compare equal to null under Unity's object equality, so this returns
	/// true once every piece has been destroyed. An empty array also counts as cleaned.
	/// </summary>
	bool TrashCleaned(){
		bool cleaned = true;
		for (int i = 0; i < trash.Length; i++) {
			if (trash[i] != null) {
				cleaned = false;
			}
		}
		return cleaned;
	}

	public void OnOpenTrahcan(GameObject go){
		// go is the trashcan trigger and the target is whatever entered it. Only names containing
		// trash_ are taken, and the piece loses its drag and collider at once so it can't be
		// dropped twice.
		GameObject tmp = go.GetComponent<ColliderEvent> ().colliderTarget.gameObject;
		if (tmp.name.Contains ("trash_")) {
            FingerScript.HideFinger(finger);
            InteractionUtile.instance.DisableDragAndCollider (tmp);
			tmp.transform.Find ("arrow").gameObject.SetActive (false);
			// The piece rises above the can, then is drawn in front (sorting order 2) while it
			// moves into the can and shrinks to zero over 0.5 s.
			tmp.transform.DOLocalMove (new Vector3(go.transform.position.x,go.transform.position.y+1,0), 1).OnComplete(delegate() {
				tmp.GetComponent<SpriteRenderer>().sortingOrder=2;
				tmp.transform.DOLocalMove(trashcan.transform.localPosition,0.5f);
				tmp.transform.DOScale(0, 0.5f).OnComplete(()=>{
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("put dish"));
                    // Destroying the piece before TrashCleaned lets the check see it as gone. The
                    // last piece brings on the mop stage, with painters rebuilt from ash once the
                    // mop has slid in.
                    DestroyImmediate (tmp);
					if(TrashCleaned()){
						UIManager.instance.ExitScene (trashcan, UIManager.Direction.Left);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
						mop.transform.DOLocalMoveX (2, 1).OnComplete (delegate() {
							painter = new RenderTexturePainter[ash.Length];
							checker = new PaintCompleteChecker[ash.Length];
							for (int i = 0; i < painter.Length; i++) {

								painter [i] = ash [i].GetComponent<RenderTexturePainter> ();
								checker[i] = ash[i].GetComponent<PaintCompleteChecker>();
							}
							InteractionUtile.instance.EnableDragAndCollider (mop);
							FingerScript.doMoveFinger (finger.transform, mop.transform.position, Vector3.zero, 1.4f);
						});
					}
				});
			});
		}
	}

	/// <summary>
	/// Trigger callbacks: the towel and the cleaner start their repeating step on entering and
	/// cancel it on leaving. They are matched by exact name, and other objects are ignored.
	/// </summary>
	public void OnTowelIn(GameObject go){
		GameObject tmp = go.GetComponent<ColliderEvent> ().colliderTarget.gameObject;
		if (tmp.name == "towel") {
			InvokeRepeating ("TowelWater", 0.1f, 0.1f);
		}
	}

	public void OnTowelOut(GameObject go){
		GameObject tmp = go.GetComponent<ColliderEvent> ().colliderTarget.gameObject;
		if (tmp.name == "towel") {
			CancelInvoke ("TowelWater");
		}
	}

	public void OnClearIn(GameObject go){
		GameObject tmp = go.GetComponent<ColliderEvent> ().colliderTarget.gameObject;
		if (tmp.name == "cleaner") {
			InvokeRepeating ("SprayWater", 0.1f, 0.1f);
		}
	}

	public void OnClearOut(GameObject go){
		GameObject tmp = go.GetComponent<ColliderEvent> ().colliderTarget.gameObject;
		if (tmp.name == "cleaner") {
			CancelInvoke ("SprayWater");
		}
	}

	void CleanerAction(){
		// Runs the spray step without dragging. The cleaner moves beside the old graffiti and
		// drifts while the water fades to full over 3 seconds, then the same hand-over to the
		// towel as in SprayWater follows.
		cleaner.transform.DOLocalMove (oldGraffiti.transform.localPosition + new Vector3 (-1, 0, 0), 1).OnComplete (delegate() {
			float time = 3;
			cleaner.transform.DOLocalMoveX (1, time / 2);
			oldGraffiti.transform.Find ("water").GetComponent<SpriteRenderer> ().DOFade (1, time).OnComplete (delegate() {
				cleaner.transform.Find ("water").GetComponent<ParticleSystem> ().Stop();
				UIManager.instance.ExitScene (cleaner, UIManager.Direction.Right);
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("medical_needle_use"));
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("towel in"));

                towel.transform.DOLocalMoveX (2, 1).OnComplete (delegate() {
					FingerScript.doMoveFinger (finger.transform, towel.transform.position, Vector3.zero, 1.4f);
					InteractionUtile.instance.EnableDragAndCollider (towel);
				});
			});
		});
	}

	void TowelAction(){
	}


	void SaveAerosol()
    {
        // ReadPixels copies from whatever render texture is active, so the painter's texture is
        // made active first and reset to null afterwards. The read covers the painter's full
        // canvas from the origin into an RGBA32 texture without mipmaps.
        RenderTexture.active = aerosolPainter.renderTexture;
        Texture2D tex = new Texture2D(aerosolPainter.canvasWidth, aerosolPainter.canvasHeight, TextureFormat.RGBA32, false);
        Rect rect = new Rect(0, 0, aerosolPainter.canvasWidth, aerosolPainter.canvasHeight);
        tex.ReadPixels(rect, 0, 0, false);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        string filePath = GameData.instance.getGraffitiSavePath();
        // The PNG replaces any file at the save path, and GameData keeps the path for use after
        // this scene.
        File.WriteAllBytes(filePath, bytes);

        RenderTexture.active = null;
        GameData.instance.aerosolPath = filePath;


        // The temporary texture is destroyed once it is encoded, since only the file and its path
        // are kept.
        DestroyImmediate(tex);
    }

    public void OnOk(Button btn)
    {
        // Returns from the item lists to the category box and puts away any active spray can.
        // After the scheduled step the button is enabled again, the sort toggles are refreshed
        // from decoedSort, and the level button appears once every category has been opened.
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1);
        InteractionUtile.instance.DisableButton(btn, 0.5f);
        HideItemBox();
        HideSubItemBox();
        ShowSortBox();

        if (usingAerosol)
        {
            aerosolPen.transform.DOMoveX(10, 1);
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("tint_use"));
            usingAerosol = false;
        }

        ScheduleManager.Schedule(() =>
        {
            btn.interactable = true;
            CheckSortBox(sortParent, decoedSort, new Vector2(0, 42));

            if (AllDecorated(decoedSort))
            {
                ShowBtnOk();
            }
        }, 1.0f, false, 1.0f);
    }

	public void OnBtnTop(Button btn){
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1);
		// The parent's name picks which list scrolls, so the button must sit directly under
		// ItemBox or SubItemBox. Under any other parent it does nothing beyond the click sound.
		if (btn.transform.parent.gameObject.name == "ItemBox") {
			ScrollRectHelper.instance.ScrollOffsetY (scrollRect.GetComponent<RectTransform> (), itemsParent.GetComponent<RectTransform> (), offsetY,1.5f);
		} else if (btn.transform.parent.gameObject.name == "SubItemBox") {
			ScrollRectHelper.instance.ScrollOffsetY (subScrollRect.GetComponent<RectTransform> (), subItemsParent.GetComponent<RectTransform> (), offsetY,1.5f);
		}
	}

	public void OnBtnBottom(Button btn){
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1);
		if (btn.transform.parent.gameObject.name == "ItemBox") {
			ScrollRectHelper.instance.ScrollOffsetY (scrollRect.GetComponent<RectTransform> (), itemsParent.GetComponent<RectTransform> (), -offsetY,1.5f);
		} else if (btn.transform.parent.gameObject.name == "SubItemBox") {
			ScrollRectHelper.instance.ScrollOffsetY (subScrollRect.GetComponent<RectTransform> (), subItemsParent.GetComponent<RectTransform> (), -offsetY,1.5f);
		}
	}
		
	public void OnSubItemOk(Button btn)
	{
		// ShowItemBox is called without a category, so the current item list comes back without
		// being rebuilt.
		InteractionUtile.instance.DisableButton(btn, 0.5f);

		HideSubItemBox();	
		ShowItemBox();	
	}

	void ShowSortBox()
	{
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
        // leftScrollItemsPosX is the shown x position; hiding slides the box to -1000, off to the
        // left.
        sortBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1);
    }

    void HideSortBox()
	{
		sortBox.GetComponent<RectTransform>().DOAnchorPosX(-1000, 1);
	}
		
	/// <summary>
	/// Given a category, the list is rebuilt and the category is marked decorated right away,
	/// before any item is chosen. Without one, as from OnSubItemOk, the current list is just shown
	/// again. Scrolling to the top starts only after the slide ends.
	/// </summary>
	void ShowItemBox(string sortName = null)
	{
		if (sortName != null) {
			ShowItems (sortName);
			decoedSort [sortName] = true;
		}
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
        itemBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1).OnComplete(delegate() {
            ScrollItems();
        });
	}

	void HideItemBox()
	{
		// Hiding a box re-enables the category OK button when the slide ends.
		itemBox.GetComponent<RectTransform>().DOAnchorPosX(-1000, 1).OnComplete(()=>{
			btnSortOk.interactable = true;
		});
	}

	void ShowSubItemBox(string sortName)
	{
		// ShowSubItems runs straight away, so the strip is filled while it slides up to y 70;
		// scrolling to the left starts afterwards.
		subItemBox.GetComponent<RectTransform>().DOAnchorPosY(70, 1).OnComplete(delegate() {
			ScrollSubItems();
		});

		ShowSubItems (sortName);
	}

	void HideSubItemBox()
	{
		subItemBox.GetComponent<RectTransform>().DOAnchorPosY(-1000, 1).OnComplete(()=>{
			btnSortOk.interactable = true;
		});
	}


	void initLock(GameObject itemParent, ItemType type){
		// Each child's lock index is its decoSort value minus one; a child whose name is not a key
		// throws KeyNotFoundException.
		foreach (Transform box in itemParent.transform) {
			GameObject go = box.gameObject;
			lockItem (go, type, decoSort [go.name] - 1);
		}
	}

	void lockItem (GameObject go,ItemType type, int idx){
		// An existing click handle is reused, otherwise one is added, so calling this twice does
		// not stack handles. GameObject.Find returns null if Canvas/ShopCanvas is absent, and the
		// .transform access would then throw.
		ScrollRectItemClickHandle handle= go.transform.GetComponent<ScrollRectItemClickHandle>();
		if (handle == null) {
			handle = go.AddComponent <ScrollRectItemClickHandle>();
		}
		Transform popCanvas =  GameObject.Find ("Canvas/ShopCanvas").transform;
		handle.popCanvas = popCanvas.transform;

		handle.OnClick = OnSortToggle;
		handle.InitLock (type,idx,false,LockType.eVideoLock);
	}

    /// <summary>
    /// Names outside the four categories leave GameData.itemType unchanged.
    /// </summary>
    void SetItemType(string pSortName)
    {
        if (pSortName == "c")
        {
            GameData.instance.itemType = ItemType.eGraffitiC;
        }
        else if (pSortName == "graffiti")
        {
            GameData.instance.itemType = ItemType.eGraffiti;
        }
        else if (pSortName == "pattern")
        {
            GameData.instance.itemType = ItemType.eGraffitiPattern;
        }
        else if (pSortName == "aerosol")
        {
            GameData.instance.itemType = ItemType.eGraffitiAerosol;
        }
    }
    /// <summary>
    /// Maps graffiti_1 through graffiti_12 to their color lock types; other names leave subItemType
    /// unchanged.
    /// </summary>
    void SetSubItemType(string pSortName)
    {
        switch (pSortName)
        {
            case "graffiti_1":
                GameData.instance.subItemType = ItemType.eGraffitiColor1;
                break;
            case "graffiti_2":
                GameData.instance.subItemType = ItemType.eGraffitiColor2;
                break;
            case "graffiti_3":
                GameData.instance.subItemType = ItemType.eGraffitiColor3;
                break;
            case "graffiti_4":
                GameData.instance.subItemType = ItemType.eGraffitiColor4;
                break;
            case "graffiti_5":
                GameData.instance.subItemType = ItemType.eGraffitiColor5;
                break;
            case "graffiti_6":
                GameData.instance.subItemType = ItemType.eGraffitiColor6;
                break;
            case "graffiti_7":
                GameData.instance.subItemType = ItemType.eGraffitiColor7;
                break;
            case "graffiti_8":
                GameData.instance.subItemType = ItemType.eGraffitiColor8;
                break;
            case "graffiti_9":
                GameData.instance.subItemType = ItemType.eGraffitiColor9;
                break;
            case "graffiti_10":
                GameData.instance.subItemType = ItemType.eGraffitiColor10;
                break;
            case "graffiti_11":
                GameData.instance.subItemType = ItemType.eGraffitiColor11;
                break;
            case "graffiti_12":
                GameData.instance.subItemType = ItemType.eGraffitiColor12;
                break;
        }
    }

	void ShowItems(string pSortName)
	{
        // itemType must be set before the loop, because each row's lock reads it.
        SetItemType(pSortName);

		sortName = pSortName.ToLower();
		Debug.Log ("sortName: "+sortName);
		// The list is rebuilt from scratch each time. Old rows are destroyed and icons are loaded
		// from 1 upward until the first missing one, so a gap in the numbering ends the list.
		UIManager.DestroyChildren(itemsParent);

		int iconIndex = 1;
		// This local itemIndex hides the field of the same name. It numbers rows from 0 and
		// becomes each row's name, which the click handlers parse back.
		int itemIndex = 0;
		int lockIndex = 0; 

		while(true)
		{
			Sprite icon = GetIconSprite(sortName, iconIndex);
			if(icon != null)
			{
				GameObject lockItem = Instantiate(scrollItem.gameObject);
				Transform t = lockItem.transform;
				t.SetParent(itemsParent);
				t.localScale = Vector3.one;
				lockItem.name = itemIndex.ToString();
				lockItem.SetActive(true);

				t.Find("Icon").GetComponentInChildren<Image>().sprite = icon;
				t.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

				ScrollRectItemClickHandle handle= lockItem.transform.GetComponent<ScrollRectItemClickHandle>();
				if (handle == null) {
					handle = lockItem.AddComponent <ScrollRectItemClickHandle>();
				}
				Transform popCanvas =  GameObject.Find ("Canvas/ShopCanvas").transform;
				handle.popCanvas = popCanvas.transform;
				handle.OnClick = OnClickItem;
				// Lock indices match the 0-based row numbers and use the category's item type.
				handle.InitLock (GameData.instance.itemType,lockIndex,true,LockType.eVideoLock);
				iconIndex++;
				itemIndex++;
				lockIndex++;
			}
			else{
				break;
			}
		}

		GridLayoutGroup layout = itemsParent.GetComponent<GridLayoutGroup> ();
		RectTransform contentRect = itemsParent.GetComponent<RectTransform>();
		// The content height is rows times (cell height + spacing) plus top and bottom padding.
		// With 5 rows, cell 100, spacing 10 and padding 20 on each side, that gives 5 * 110 + 40 =
		// 590. Pivot and anchors are set to (0, 0.5).
		contentRect.sizeDelta = new Vector2(layout.cellSize.x, itemIndex * (layout.cellSize.y + layout.spacing.y)  + layout.padding.top + layout.padding.bottom);
		contentRect.pivot = contentRect.anchorMin = contentRect.anchorMax = Vector2.up * 0.5f;
	}

	void ShowSubItems(string pSortName)
	{
        // The same rebuild as ShowItems, for the color strip. It is keyed by the graffiti choice,
        // such as graffiti_3, whose icons load as graffiti_3_1, graffiti_3_2 and so on, and its
        // locks use subItemType.
        SetSubItemType(pSortName);
        subSortName = pSortName.ToLower();
		Debug.Log ("sortName: "+sortName);
		UIManager.DestroyChildren(subItemsParent);

		int iconIndex = 1;
		int itemIndex = 0;
		int lockIndex = 0; 

		while(true)
		{
            Sprite icon = GetIconSprite(subSortName, iconIndex);
			if(icon != null)
			{
				GameObject lockItem = Instantiate(scrollItem.gameObject);
				Transform t = lockItem.transform;
				t.SetParent(subItemsParent);
				t.localScale = Vector3.one;
				lockItem.name = itemIndex.ToString();
				lockItem.SetActive(true);

				t.Find("Icon").GetComponentInChildren<Image>().sprite = icon;
				t.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

				ScrollRectItemClickHandle handle= lockItem.transform.GetComponent<ScrollRectItemClickHandle>();
				if (handle == null) {
					handle = lockItem.AddComponent <ScrollRectItemClickHandle>();
				}
				Transform popCanvas =  GameObject.Find ("Canvas/ShopCanvas").transform;
				handle.popCanvas = popCanvas.transform;
				handle.OnClick = OnClickSubItem;
				handle.InitLock (GameData.instance.subItemType,lockIndex,true,LockType.eVideoLock);
				iconIndex++;
				itemIndex++;
				lockIndex++;
			}
			else{
				break;
			}
		}

		GridLayoutGroup subLayout = subItemsParent.GetComponent<GridLayoutGroup> ();
		RectTransform subContentRect = subItemsParent.GetComponent<RectTransform>();
		// This strip is horizontal, so width grows with the count: items times (cell width +
		// spacing) plus left and right padding. The height is one cell.
		subContentRect.sizeDelta = new Vector2(itemIndex * (subLayout.cellSize.x + subLayout.spacing.x)  + subLayout.padding.left + subLayout.padding.right, subLayout.cellSize.y);
		subContentRect.pivot = subContentRect.anchorMin = subContentRect.anchorMax = Vector2.up * 0.5f;
	}

	bool FullVisibleV(Transform subRect, Transform rect)
	{
		// World corners come as bottom-left, top-left, top-right, bottom-right, so [0].y is the
		// bottom and [2].y the top. The item counts as fully visible when it lies inside the
		// viewport's vertical span, allowing 5 units at each end; horizontal position is not
		// checked.
		bool isVisible = false;

		Vector3[] subRectCorners = new Vector3[4];
		Vector3[] rectCorners = new Vector3[4];
		subRect.GetComponent<RectTransform>().GetWorldCorners(subRectCorners);
		rect.GetComponent<RectTransform>().GetWorldCorners(rectCorners);
		if (subRectCorners[0].y > rectCorners[0].y - 5 && subRectCorners[2].y < rectCorners[2].y + 5) {
			isVisible = true;
		}

		return isVisible;
	}
	public void OnSortToggle(GameObject toggle)
	{
		// Toggles also fire when switched off, and only the switch to on opens a category. Opening
		// one resets clickTimes, so the every-third-click reward is counted within a category.
		if (!toggle.GetComponent<Toggle> ().isOn) {
			return;
		}
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1);
        HideSortBox();
		ShowItemBox(toggle.gameObject.name);
        clickTimes = 0;
        switch (toggle.gameObject.name)
        {
            case "c":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("select color"));
                break;
            case "graffiti":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("add deco"));
                break;
            case "pattern":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("select style"));
                break;
            case "aerosol":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("signature"));
                break;
        }
	}

	void ScrollItems(){
		ScheduleManager.Schedule (() => {
			ScrollRectHelper.instance.ScrollToTop (scrollRect.GetComponent<RectTransform> (), itemsParent.GetComponent<RectTransform> (), 1.5f);
		}, 0, false, 1.0f);
	}

	void ScrollSubItems(){
		ScheduleManager.Schedule (() => {
			ScrollRectHelper.instance.ScrollToLeft (subScrollRect.GetComponent<RectTransform> (), subItemsParent.GetComponent<RectTransform> (), 1.5f);
		}, 0, false, 1.0f);
	}
    
	protected void OnClickItem(GameObject clickedItem)
	{
		// The row name is its 0-based index. A click counts only if the row is fully in view and
		// the rights check passes; otherwise the handle's clicked flag is set and nothing is
		// applied.
		int index = int.Parse(clickedItem.name);
		int clickIndex = index;
		if (FullVisibleV(clickedItem.transform, scrollRect) && IapManagerBase.instance.CheckRights (GameData.instance.itemType, clickIndex)) {
			// Decorate takes 1-based numbers, so row 0 becomes item 1.
			itemIndex = index + 1;
			Decorate (sortName, itemIndex);
            // Row 0 of the spray list is the reset icon, so it never counts toward the reward; in
            // other categories every accepted click counts. Each third counted click adds 10
            // points, for example clicks 3, 6 and 9.
            if (sortName == "aerosol")
            {
                if (index > 0)
                {
                    clickTimes++;
                    if (clickTimes % 3 == 0)
                    {
                        AddScore(10, clickedItem);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(toolVo));
                    }
                }
            }
            else
            {
                clickTimes++;
                if (clickTimes % 3 == 0)
                {
                    AddScore(10, clickedItem);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(toolVo));
                }
            }

            PlayItemSelectionSound ();
			// A new main pick restarts the sub-item reward count.
			subItemClickTimes = 0;
		} else {
			ScrollRectItemClickHandle handle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
			handle.clicked = true;
		}
	}

	protected void OnClickSubItem(GameObject clickedItem)
	{
		int index = int.Parse(clickedItem.name);
		int clickIndex = index;
		if (FullVisibleV(clickedItem.transform, subScrollRect) && IapManagerBase.instance.CheckRights (GameData.instance.subItemType, clickIndex)) 
		{
			// subItemIndex is the row minus one, and Decorate gets it plus one, so it receives the
			// 0-based row; row 0 leads to ChangeGraffitiColor(0).
			subItemIndex = index - 1;
			Decorate (subSortName, subItemIndex + 1);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1);
               subItemClickTimes++;
            if (subItemClickTimes % 3 == 0)
            {
                AddScore(10, clickedItem);
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(toolVo));
            }
        } else {
			ScrollRectItemClickHandle handle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
			handle.clicked = true;
		}
	}

    Sprite GetIconSprite(string sortName,int index)
    {
        // Icons load from Resources as ui/UIicon/3/<sort>_<index>. Graffiti icons get an extra _1,
        // and spray item 1 uses the reset icon from ui/UIBar instead. D1 only sets a minimum of
        // one digit, so 12 stays 12. Resources.Load returns null when no sprite exists at the
        // path, and that ends the list loops.
        string filePath = "ui/UIicon/3/";
        if (sortName == "graffiti")
        {
            filePath += sortName + "_" + string.Format("{0}", index.ToString("D1"))+"_1";
        }
        else
        {
            filePath += sortName + "_" + string.Format("{0}", index.ToString("D1"));
        }
        if (sortName == "aerosol" && index == 1)
        {
            filePath = "ui/UIBar/RESET_w";
        }
        if (string.IsNullOrEmpty(filePath))
            return null;

        return Resources.Load<Sprite>(filePath);
    }

	void Decorate(string pSortName, int pItemIndex)
	{
		Debug.Log ("showDecoration: " + pSortName+pItemIndex);
        // Switches on the category. The four main names apply a choice; any other name containing
        // graffiti is a color list name such as graffiti_3. Spray choices are not stored in
        // GameData here, because SaveAerosol saves the drawing as a file.
        switch (pSortName)
        {
            case "c":
                ChangeWallColor(pItemIndex);
                GameData.instance.SetGraffiti(pSortName, pItemIndex);
                break;
            case "graffiti":
                ChangeGraffiti(pItemIndex);
                // Choosing a graffiti opens its color strip; for example, item 3 opens graffiti_3.
                ShowSubItemBox(pSortName+"_"+pItemIndex);
                GameData.instance.SetGraffiti("graffiti", pItemIndex);
                break;
            case "pattern":
                ChangePattern(pItemIndex);
                GameData.instance.SetGraffiti(pSortName, pItemIndex);
                break;
            case "aerosol":
                // Item 1 of the spray list clears the canvas and sends the pen off screen; items 2
                // and up pick a can.
                int aeroSolIndex = pItemIndex - 1;
                if (aeroSolIndex == 0)
                {
                    aerosolPainter.ResetCanvas();
                    aerosolPen.transform.DOMoveX(10, 1);
                    usingAerosol = false;
                }
                else
                {
                    UseAerosol(pItemIndex);
                }
                break;
               
            default:
                if (pSortName.Contains("graffiti"))
                {
                    ChangeGraffitiColor(pItemIndex);
                    GameData.instance.SetGraffiti("graffiti_color", pItemIndex);
                }
                break;

        }
	}

    void ChangeWallColor(int index)
    {
        // Channels are written in 0..255 and divided by 255 into Unity's 0..1 range. index is the
        // 1-based item number, so item 1 takes entry 0, and the twelve entries cover items 1
        // through 12.
        UnityEngine.Color[] color = new UnityEngine.Color[]
        {
            new UnityEngine.Color(255, 17, 0, 255) / 255,
            new UnityEngine.Color(203, 255, 0, 255) / 255,
            new UnityEngine.Color(255, 123, 0, 255) / 255,
            new UnityEngine.Color(255, 0, 177, 255) / 255,
            new UnityEngine.Color(131, 0, 255, 255) / 255,
            new UnityEngine.Color(255, 0, 93, 255) / 255,
            new UnityEngine.Color(237, 255, 0, 255) / 255,
            new UnityEngine.Color(0, 216, 255, 255) / 255,
            new UnityEngine.Color(55, 255, 0, 255) / 255,
            new UnityEngine.Color(0, 255, 144, 255) / 255,
            new UnityEngine.Color(255, 161, 0, 255) / 255,
			new UnityEngine.Color(85, 255, 0, 255) / 255,
        };
        wall.GetComponent<SpriteRenderer>().color = color[index-1];
		PlayOKParticles (wall.transform, Vector3.zero);
    }

    void ChangeGraffiti(int index)
    {
        graffiti.GetComponent<DynamicAsset>().url = string.Format("game/Stage3/graffiti_{0}.png", index);
		PlayOKParticles (graffiti.transform, Vector3.zero);
    }

    void ChangeGraffitiColor(int index)
    {
        // index is the 0-based color row, so row 0 maps to 0 and the 13 entries cover rows 0
        // through 12. The chosen value is written to the material's _Hue property.
        int[] color =
        {
            0,
            68,
            25,
            -46,
            -93,
            -26,
            60,
            -175,
            103,
            150,
            34,
            96,
			-68
        };
        // Each call instantiates a fresh copy of the material, so setting _Hue leaves the loaded
        // asset unchanged; the copy becomes the graffiti's material.
        Material mat = Instantiate(Resources.Load<Material>("Matrial/Graffiti/GraffitiColoring"));
        mat.SetInt("_Hue", color[index]);
        graffiti.GetComponent<SpriteRenderer>().material = mat;
        PlayOKParticles (graffiti.transform, Vector3.zero);
    }
    void ChangePattern(int index)
    {
        pattern.GetComponent<DynamicAsset>().url = string.Format("game/Stage3/pattern_{0}.png", index);
		PlayOKParticles (pattern.transform, Vector3.zero);
    }

    /// <summary>
    /// index is the aerosol item number, 2..13 when called from Decorate (item 1 is reset), so
    /// color[index - 2] uses entries 0..11.
    /// </summary>
    void UseAerosol(int index)
    {
        UnityEngine.Color[] color = new UnityEngine.Color[]
        {
            new UnityEngine.Color(0, 255, 235, 255) / 255,
            new UnityEngine.Color(87, 255, 0, 255) / 255,
            new UnityEngine.Color(80, 69, 255, 255) / 255,
            new UnityEngine.Color(255, 165, 0, 255) / 255,
            new UnityEngine.Color(255, 80, 141, 255) / 255,
            new UnityEngine.Color(255, 66, 66, 255) / 255,
            new UnityEngine.Color(231, 198, 38, 255) / 255,
            new UnityEngine.Color(255, 95, 115, 255) / 255,
            new UnityEngine.Color(82, 184, 255, 255) / 255,
            new UnityEngine.Color(190, 83, 236, 255) / 255,
            new UnityEngine.Color(255, 121, 29, 255) / 255,
			new UnityEngine.Color(78, 229, 129, 255) / 255
        };
        // The pen sprite is picked by item number before the pen slides in; for example, item 2
        // loads aerosol2.png.
        aerosolPen.GetComponent<DynamicAsset>().url = string.Format("game/Stage3/aerosol{0}.png", index);
        aerosolPen.transform.DOLocalMoveX(2, 1).OnComplete(() =>
        {
            // The color and usingAerosol are set only when the slide ends, so strokes start once
            // the pen is in place. The position it holds then is where Update returns it after
            // each stroke.
            aerosolPenPos = aerosolPen.transform.position;
            aerosolPainter.penColor = color[index - 2];
            usingAerosol = true;
        });
    }

    protected void ShowScore(int score)
    {
        // Adds to the running total and clamps it to 0..100. For example, 95 + 10 gives 100 and
        // calls EnableStar, which is called again on every later add while the total is at the
        // cap.
        this.score += score;
        if (this.score >= 100)
        {
            this.score = 100;
            GameData.instance.EnableStar();
        }
        else if (this.score < 0)
        {
            this.score = 0;
        }
        scoreLabel.GetComponent<Text>().text = this.score+"/100";
        scoreSlider.GetComponent<Slider>().value = this.score/100.0f;
    }

    protected void AddScore(int score, GameObject go = null)
    {
        // With a source object, a star prefab flies from it to the score star over 1 second, and
        // the points apply only on arrival; without one, they apply at once.
        if (go != null)
        {
            GameObject s = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/star"));
            s.transform.position = go.transform.position;
            s.transform.localScale = Vector3.one;
            Vector3 to = scoreStar.transform.position;
            s.transform.DOMove(to, 1).OnComplete(() => {
                DestroyImmediate(s);
                ShowScore(score);
            });
        }
        else
        {
            ShowScore(score);
        }
    }
}
