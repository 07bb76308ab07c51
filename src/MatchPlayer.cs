/*
 * Runs the match performance screen: a side bar of item categories whose items play cheer sounds
 * or recolour two trails, and a camera that follows and pans between three dancers while they
 * dance. Start opens the "guzhang" item list and sets the dancers breathing. ShowItems rebuilds
 * the list from numbered icon sprites, and a click on a visible, permitted item goes through
 * OnClickItem and PlayEffect to PlaySound or PlayParticle, using the shared sortName. Dancing
 * starts the dance and repeats MoveCamera every five seconds. Each pan clears cameraTarget so
 * Update stops following, then restores it; OnAllDanceEnd stops the panning.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TALDALIA;
using DG.Tweening;
using UnityEngine.UI;

public class MatchPlayer : Performance
{
	public Match match;

	/// <summary>
	/// Each one is deactivated when a dancer finishes all its clips (OnAllDanceEnd).
	/// </summary>
	public GameObject[] particles;//粒子

	//道具朗
	public GameObject sortBox;
	/// <summary>
	/// The scrolling item list panel: ShowItemBox slides it to leftScrollItemsPosX, and OnOk hides
	/// it and shows sortBox instead.
	/// </summary>
	public GameObject itemBox;
	/// <summary>
	/// The viewport: FullVisibleV tests clicked items against its world corners, and the scroll
	/// buttons pass it to ScrollRectHelper.
	/// </summary>
	public Transform scrollRect;
	/// <summary>
	/// ShowItems clones this template once per icon and sets each clone active explicitly.
	/// </summary>
	public Transform scrollItem;
	/// <summary>
	/// The content parent: ShowItems empties it, refills it, resizes it and resets its pivot and
	/// anchors.
	/// </summary>
	public Transform itemsParent;
	/// <summary>
	/// The container of category toggles, which OnOk hands to CheckSortBox.
	/// </summary>
	public Transform sortParent;

	public GameObject leader;
	public GameObject redGirl;
	public GameObject darkGirl;

	/// <summary>
	/// While this is non-null, Update keeps the camera's x on this transform every frame.
	/// MoveCamera sets it to null for the length of a pan, so the per-frame snap does not fight the
	/// DOMove tween.
	/// </summary>
	private Transform cameraTarget;
	/// <summary>
	/// The next slot of directions to use. It wraps modulo directions.Length, and a value of 0
	/// makes MoveCamera reshuffle.
	/// </summary>
	private int idx = 0;
	/// <summary>
	/// The pan targets are 0 for the leader, 1 for the dark dancer and 2 for the red dancer, as the
	/// MoveCamera switch maps them. The leader appears twice, so each round of four pans visits the
	/// leader twice.
	/// </summary>
	private int[] directions = {0, 1, 2, 0};


	//TAG: SORT_ITEM
	private Dictionary<string, int> decoSort = new Dictionary<string, int>{
		{"particle", 1},
		{"guzhang", 2}
	};

	/// <summary>
	/// Records which categories have been opened. ShowItemBox sets an entry to true, Start does
	/// this for "guzhang", and OnOk hands the map to CheckSortBox and AllDecorated.
	/// </summary>
	private Dictionary<string, bool> decoedSort = new Dictionary<string, bool>{
		{"particle", false},
		{"guzhang", false}
	};


	/// <summary>
	/// The scroll step for OnBtnTop and OnBtnBottom. MoveCamera declares a local of the same name
	/// for its vertical pan offset, and that local hides this field there.
	/// </summary>
	private float offsetY = 20;
	/// <summary>
	/// The lowercased current category. ShowItems writes it and OnClickItem reads it to choose the
	/// effect.
	/// </summary>
	private string sortName;
	//点击道具的索引
	private int itemIndex;


	//Audio
	private string curSoundPath;

	/// <summary>
	/// PlayParticle always recolours tr1 and tr2 together.
	/// </summary>
	public  TrailRenderer tr1;
	public  TrailRenderer tr2;

	public MatchPlayer ()
	{
		// An empty path means no cheer is tracked; StopSound checks the length before stopping
		// anything.
		curSoundPath = string.Empty;
	}

	protected override void Start ()
	{
		
		ShowBox (itemBox);
		ShowItemBox ("guzhang");

		Breath(leader);
		Breath(redGirl);
		Breath(darkGirl);
	}

	void Update ()
	{
		// There is no target before Dancing and during each pan, so the camera is then left to the
		// tweens.
		if (cameraTarget == null) {
			return;
		}

		var pos = cameraTarget.position;
		var curPos = Camera.main.transform.position;
		// Only x follows the target. The y value stays where the last MoveCamera pan left it.
		Camera.main.gameObject.transform.position = new Vector3(pos.x, curPos.y, -10);

		// The camera position is re-read after the write, so the vcr below lands on exactly the
		// camera's new point.
		curPos = Camera.main.transform.position;
		var nextTargetPos = new Vector3(pos.x, curPos.y, -10);

		match.vcr.gameObject.transform.position = nextTargetPos;
	}

	/// <summary>
	/// In-place shuffle: slot index swaps with a random slot in [i, len), where i = index + 1. A slot
	/// never swaps with itself, so every element moves (Sattolo-style, one single cycle). Arrays of
	/// length 0 never stop, because i starts at 1 and only grows.
	/// </summary>
	private void GetDisorderBytes(int[] byt)
	{
		int i = 1, len = byt.Length;
		int index = 0;
		int temp = 0;
		while (i != len)
		{
			int Pos = UnityEngine.Random.Range(i++, len);

			temp = byt[index];
			byt[index] = byt[Pos];
			byt[Pos] = temp;

			index++;
		}
	}

	//DOTween
	private void MoveCamera ()
	{
		// The reshuffle happens once per round of four pans, when idx has wrapped back to 0. idx
		// itself only advances inside the callback, one second after this call.
		if (idx == 0) {
			GetDisorderBytes (directions);
		}

		Transform target = null;
		// Each pan runs in three steps: shrink the match to 0.7 over 1 s, move the camera and vcr
		// to the target over 1 s, then zoom to maxScale over 2 s. The 4 s total fits inside the 5
		// s InvokeRepeating period set by Dancing.
		float scale = 0.7f;
		float maxScale = 1.6f;
		float offsetY = 0;
		var seq = DOTween.Sequence ();
		seq.Append(match.gameObject.transform.DOScale(new Vector3(scale, scale, scale), 1));
		seq.AppendCallback(delegate () {

			Vector3 pos = Vector3.zero;

			// For example, after a shuffle to {1,2,0,0}, successive calls pan to the dark dancer,
			// the red dancer, the leader and the leader again, and then a new shuffle happens.
			int dir = directions [idx];
			Debug.Log ("direction: " + dir);
			idx++;
			idx = idx % directions.Length;


			switch (dir) {
			case 0:
				target = leader.transform.Find ("slots/body_1");
				// For the leader only, the final zoom is 1.5 instead of 1.6 and the target point
				// is raised by 0.5 units.
				maxScale = 1.5f;
				offsetY = 0.5f;
				break;
			case 1:
				//暗墨尼
				target = darkGirl.transform.Find ("slots/body_1");
				break;
			case 2:
				//赤墨尼
				target = redGirl.transform.Find ("slots/body_1");
				break;
			case 3:
				break;
			case 4:
				break;
			}

		
			// Clearing the target stops Update from snapping x while the DOMove tweens run.
			cameraTarget = null;
			pos = target.transform.position;

			// The pan keeps z at -10, as Update does, so the 2D scene stays in front of the camera.
			pos = new Vector3(pos.x, pos.y, -10) + new Vector3 (0, offsetY, 0);
			match.vcr.gameObject.transform.DOMove (pos, 1);
			Camera.main.gameObject.transform.DOMove (pos, 1).OnComplete (() => {
				
				// Following resumes only once the camera has arrived, and the zoom-in starts at
				// that same moment.
				cameraTarget = target;
				match.gameObject.transform.DOScale(new Vector3(maxScale, maxScale, maxScale), 2).OnComplete(() => {
				});
			});


		});

	}

	//TAG: 表演1
	  
	public void Dancing ()
	{
		// Each dancer starts at whatever clip index its counter holds. The 0 argument only matters
		// in rehearsal mode.
		Dancing (leader, 0);
		Dancing (redGirl, 0);
		Dancing (darkGirl, 0);
		// Setting the target here makes Update follow the leader from the next frame.
		cameraTarget = leader.transform.Find ("slots/body_1").transform;

		float scale = 0.7f;
		match.gameObject.transform.DOScale (new Vector3 (scale, scale, scale), 1.0f);
		Vector3 pos = cameraTarget.transform.position;
		Vector3 curPos = Camera.main.gameObject.transform.position;
		// This keeps the camera's current z, and Update then pins z to -10.
		Camera.main.gameObject.transform.position = new Vector3 (pos.x, pos.y, curPos.z);

		// A delay of 0 makes the first pan start at once, alongside the scale tween above.
		this.InvokeRepeating("MoveCamera", 0f, 5f);
	}

	protected  override void OnAllDanceEnd (GameObject player)
	{
		// This runs once for each dancer that completes maxClip clips, so match.OnDanceEnd and the
		// steps below can run up to three times. The base call freezes only that one dancer's
		// animator.
		base.OnAllDanceEnd (player);
		match.OnDanceEnd ();
		this.CancelInvoke("MoveCamera");
		for (int i = 0; i < particles.Length; i++) {
			particles [i].SetActive (false);
		}
	}

	//TAG: OnClick
	public void OnOk (Button btn)
	{
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f, 0, true);
		// The button stays disabled until the scheduled callback re-enables it.
		btn.interactable = false;
		HideBox (itemBox);
		ShowBox (sortBox);
		ScheduleManager.Schedule(() => {
			btn.interactable = true;
			CheckSortBox (sortParent, decoedSort, new Vector2 (-48.5f, 42));
			if (AllDecorated (decoedSort)) {
				ShowBtnOk ();
			}
		},1.0f,false,1.0f);
	}

	public void OnBtnTop (Button btn)
	{
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f);
		// Moves the content by +offsetY (20) over 1.5 s; OnBtnBottom uses -20.
		ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), offsetY, 1.5f);
	}

	public void OnBtnBottom (Button btn)
	{
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f);
		ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), -offsetY, 1.5f);

	}

	public void OnStageDecorateOk (Button btn) {
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f);
		btn.interactable = false;
		match.OnShowStageEnd ();
		float scale = 1.0f;
		// The z scale is kept at 1 while x and y tween back to 1.
		base.transform.DOScale (new Vector3 (scale, scale, 1), 1.0f).OnComplete (()=> {
			

		});
	}

	//TAG: SORT_ITEM
	private void ShowItemBox (string sortName)
	{
		ShowItems(sortName);
		// Setting through the indexer also adds a key for a name that is not yet present.
		decoedSort[sortName] = true;
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true), 1f);
		itemBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1.0f).OnComplete(() => {
		});
	}

	private void initLock(GameObject itemParent, ItemType type)
	{
		// Every child must be named after a decoSort key. For example, a child named "guzhang"
		// gets lock index 2 - 1 = 1.
		foreach (Transform tf in itemParent.transform) {
			GameObject go = tf.gameObject;
			lockItem(go, type, decoSort[go.name] - 1);
		}
	}

	//TAG: 解锁
	private void lockItem(GameObject go, ItemType type, int idx)
	{
		ScrollRectItemClickHandle itemclick = go.transform.GetComponent<ScrollRectItemClickHandle>();
		if(itemclick == null){
			itemclick = go.AddComponent<ScrollRectItemClickHandle>();
		}
		Transform popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
		itemclick.popCanvas = popCanvas.transform;
		itemclick.OnClick = OnSortToggle;
		// ShowItems passes true to InitLock where this passes false, and a click here goes to
		// OnSortToggle rather than OnClickItem.
		itemclick.InitLock(type, idx, false, LockType.eVideoLock);

	}

	private void SetItemType(string pSortName)
	{
		// Only "guzhang" sets the item type. For "particle" the previous value is kept, and both
		// ShowItems' InitLock calls and OnClickItem's rights check then use it.
		switch (pSortName) {
		case "guzhang":
			GameData.instance.itemType = ItemType.eMatchPlayerSound;
			break;
		}
	}

	private void ShowItems (string pSortName)
	{
		SetItemType(pSortName);

		// Lowercasing lets PlayEffect's switch match, so "Guzhang" becomes "guzhang".
		sortName = pSortName.ToLower ();
		Debug.Log ("sortName: " + sortName);
		// Old items are removed first, so opening a category again does not stack duplicates.
		UIManager.DestroyChildren (itemsParent);

		// i is the icon number passed to GetIconSprite, which adds 1; count names each clone;
		// lockNo is the clone's lock index and always equals count. For example, if "guzhang2" and
		// "guzhang3" load but "guzhang4" is missing, two items are built, named "0" and "1".
		int i = 1;
		int count = 0;
		int lockNo = 0;

		//TAG: AddCount
		while (true) {

			//加载的小图标名称
			Sprite iconSprite = GetIconSprite (sortName, i );


			// Resources.Load returns null when no sprite exists at the path, so the list ends at
			// the first gap in the numbering.
			if (iconSprite != null) {
				GameObject go = Instantiate (scrollItem.gameObject);
				Transform tf = go.transform;
				tf.SetParent (itemsParent);
				//不能缩放否则解锁图标大小不一样。
				tf.localScale = Vector3.one;
				// The name is the item's zero-based position, which OnClickItem parses back with
				// int.Parse.
				go.name = count.ToString ();
				go.SetActive (true);
				tf.Find ("Icon").GetComponentInChildren<Image> ().sprite = iconSprite;
				tf.Find ("Icon").GetComponentInChildren<Image> ().SetNativeSize();

				ScrollRectItemClickHandle itemclick = go.transform.GetComponent<ScrollRectItemClickHandle>();
				if(itemclick == null){
					itemclick = go.AddComponent<ScrollRectItemClickHandle>();
				}
				Transform popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
				itemclick.popCanvas = popCanvas.transform;
				itemclick.OnClick = OnClickItem;
				itemclick.InitLock(GameData.instance.itemType, lockNo, true, LockType.eVideoLock);

				i++;
				count++;
				lockNo++;
			} else {
				break;
			}
		}
		GridLayoutGroup gridLayoutGroup = itemsParent.GetComponent<GridLayoutGroup> ();
		RectTransform itemsParentRect = itemsParent.GetComponent<RectTransform> ();
		// For example, with 4 items, cellSize.y 100, spacing.y 10 and padding 5 + 5, the height is
		// 4 × 110 + 10 = 450. The width is one cell, which fits a single column.
		itemsParentRect.sizeDelta = new Vector2 (gridLayoutGroup.cellSize.x, count * (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y) + gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom);


		Vector2 v2;
		v2.x = 0;
		v2.y = 0.5f;
		// A pivot and anchors of (0, 0.5) pin the content's left edge at the parent's vertical
		// middle.
		itemsParentRect.pivot = v2;
		itemsParentRect.anchorMin = v2;
		itemsParentRect.anchorMax = v2;
	}

	//TAG: Scrollrect-item
	bool FullVisible (Transform subRect, Transform rect)
	{
		bool fullVisibled = false;
		var corners = new Vector3 [4];
		var viewportCorners = new Vector3[4];

		subRect.GetComponent<RectTransform> ().GetWorldCorners (corners);
		rect.GetComponent<RectTransform> ().GetWorldCorners (viewportCorners);
		// GetWorldCorners puts the bottom-left corner at [0] and the top-right at [2]. The item
		// counts as visible when it lies within the viewport's x range, with 5 units of slack on
		// each side.
		if (corners [0].x > viewportCorners [0].x - 5 && corners [2].x < viewportCorners [2].x + 5) {
			fullVisibled = true;
		}
		return fullVisibled;
	}

	bool FullVisibleV (Transform subRect, Transform rect)
	{
		bool fullVisibled = false;
		var corners = new Vector3 [4];
		var viewportCorners = new Vector3[4];

		subRect.GetComponent<RectTransform> ().GetWorldCorners (corners);
		rect.GetComponent<RectTransform> ().GetWorldCorners (viewportCorners);
		// This is the same test on y. For example, a viewport spanning y 0 to 300 accepts an item
		// spanning -4 to 304.
		if (corners [0].y > viewportCorners [0].y - 5 && corners [2].y < viewportCorners [2].y + 5) {
			fullVisibled = true;
		}
		return fullVisibled;
	}
	//TAG: SORT_ITEM
	public void OnSortToggle (GameObject toggle)
	{
		// Returns unless the toggle is on at the time of the click.
		if (!toggle.GetComponent<Toggle>().isOn) {
			return;
		}


		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f);
		HideBox (sortBox);
		// The toggle's GameObject name is used as the category, so it must match a name that
		// ShowItems and PlayEffect handle.
		ShowItemBox (toggle.name);

	}

	//TAG: ScrollRect 滚到顶部
	private void ScrollItems ()
	{
		ScheduleManager.Schedule (() => {
			ScrollRectHelper.instance.ScrollToTop (scrollRect.GetComponent<RectTransform> (), itemsParent.GetComponent<RectTransform> (), 1.5f);
		}, 0.0f,false,1.0f);
	}

	//TAG: 解锁道具点击回调
	protected  void OnClickItem (GameObject clickedItem)
	{
		// int.Parse throws FormatException for a name that is not an integer; ShowItems names the
		// clones "0", "1" and so on.
		int clickedIndex = int.Parse (clickedItem.name);
		if (FullVisibleV (clickedItem.transform, scrollRect) && IapManagerBase.instance.CheckRights (GameData.instance.itemType, clickedIndex)) {
			// Names are zero-based, but PlayEffect expects 1..4, so index 0 plays CHEERS1 or the
			// first trail colours. A fifth item would index past the sound list.
			itemIndex = clickedIndex + 1;
			PlayItemSelectionSound ();
			PlayEffect (sortName, itemIndex);
		} else {
			// When the item is partly hidden or the rights check fails, nothing plays and the
			// handler's clicked flag is set instead.
			ScrollRectItemClickHandle itemclick = clickedItem.GetComponent<ScrollRectItemClickHandle>();
			itemclick.clicked = true;
		}
	}

	private Sprite GetIconSprite (string sortName, int index)
	{
		//加载图片路径；根据故障命名的小图标 大图标路径
		string iconPath = "ui/UIicon/";
		// The path is the prefix, then sortName, then index + 1 with at least one digit. Index 1
		// gives "ui/UIicon/guzhang2" and index 9 gives "ui/UIicon/guzhang10". The string.Empty
		// adds nothing.
		iconPath = iconPath + sortName + string.Empty + string.Format ("{0}", (index + 1).ToString ("D1"));
		if (string.IsNullOrEmpty (iconPath)) {
			return null;
		} else {
			return Resources.Load<Sprite> (iconPath);
		}
	}

	private void PlayEffect (string pSortName, int pItemIndex)
	{
		Debug.Log ("PlayEffect: " + pSortName + pItemIndex);

		// Any other category name plays nothing.
		switch (pSortName) {
		case "particle":
			PlayParticle (pItemIndex);
			break;
		case "guzhang":
			PlaySound (pItemIndex);
			break;
		}
	}

	public void PlayParticle (int index)
	{

		switch (index) {
		case 1:
			// The RGB values are written on a 0–255 scale and divided by 255 to fit Color's 0–1
			// range, with alpha 1 from the three-argument constructor. All four cases end in white
			// and differ only in their start colour.
			tr1.startColor = new Color(255f / 255f, 132f / 255f, 0 / 255f);
			tr1.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);
			tr2.startColor = new Color(255f / 255f, 132f / 255f, 0 / 255f);
			tr2.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);

			break;
		case 2:
			tr1.startColor = new Color(255f / 255f, 0 / 255f, 216f / 255f);
			tr1.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);
			tr2.startColor = new Color(255f / 255f, 0 / 255f, 216f / 255f);
			tr2.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);

			break;
		case 3:
			tr1.startColor = new Color(0f / 255f, 255f / 255f, 76f / 255f);
			tr1.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);
			tr2.startColor = new Color(0f / 255f, 255f / 255f, 76f / 255f);
			tr2.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);

			break;
		case 4:
			tr1.startColor = new Color(19f / 255f, 163f / 255f, 255 / 255f);
			tr1.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);
			tr2.startColor = new Color(19f / 255f, 163f / 255f, 255 / 255f);
			tr2.endColor = new Color(255f / 255f, 255f / 255f, 255 / 255f);
			break;
		}

		// Both trails are activated for any index; one outside 1–4 keeps the previous colours.
		tr1.gameObject.SetActive (true);
		tr2.gameObject.SetActive (true);
	}

	public void StopSound()
	{
		// Only the last sound started by PlaySound is stopped.
		if (curSoundPath.Length > 0) {
			AudioManager.Instance.StopSoundEffect (curSoundPath);
		}
	}

	private void PlaySound(int index)
	{
		// Stopping first makes a new pick replace the previous cheer rather than layer over it.
		StopSound ();
		string[] soundNames = {"CHEERS1", "CHEERS2", "CHEERS3", "CHEERS4"};
		curSoundPath = AudioPathManager.Instance.GetSoundPath(soundNames[index - 1], true);
		AudioManager.Instance.PlaySoundEffect(curSoundPath, 1.0f, 0f, true);
	}

}
