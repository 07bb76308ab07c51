/*
 * Drives photo capture and sharing, GameData's saved slots and keys, and many scene components
 * through a simulated host on a 1000 by 1000 screen, where input is set on Host and takes effect
 * when Host.Step or Host.Run advances frames or time. xUnit builds a new instance for each test,
 * so the constructor's camera, EventSystem and cleared log come first, and Dispose fails the test
 * if anything wrote an error. Helpers convert world units to pixels and build sprite bodies with
 * colliders. Cooking tools are nested under a Receiver that records the messages it gets in the
 * static log. Most checks compare that log's order, or component state after simulated time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>Photo and share, GameData's slots and the reusable scene components. Each flow runs clean.</summary>
public class PhotoShareAndComponentTests : GameTest, IDisposable
{
	/// <summary>
	/// Runs before every test, so each test starts with an empty log and a fresh EventSystem.
	/// </summary>
	public PhotoShareAndComponentTests()
	{
		Host.SetScreenSize(1000, 1000); // 100 px a unit, (0, 0) at the centre
		MakeMainCamera();
		// Named "EventSystem" because ScrollsAndProgressBar finds it by that name and checks its
		// enabled flag.
		Add<EventSystem>("EventSystem");
		log.Clear();
	}

	/// <summary>
	/// Static, so the nested Receiver, UnityEvent listeners and plain C# events can all append to
	/// it without a reference to the test instance.
	/// </summary>
	static readonly List<string> log = new List<string>();
	/// <summary>
	/// Returns a listener that appends a fixed label, so comparing log with an expected array
	/// checks both which events fired and their order.
	/// </summary>
	static UnityAction Log(string what) { return () => log.Add(what); }

	public void Dispose() { Assert.Empty(Debug.errors); }

	/// <summary>
	/// Example: At(1, -0.5) gives pixel (600, 450, 0), with the world origin at pixel (500, 500).
	/// </summary>
	static Vector3 At(float x, float y) { return new Vector3(500 + 100 * x, 500 + 100 * y, 0); }
	/// <summary>
	/// The position is set before the button, so the frame that sees the press sees it at this
	/// spot.
	/// </summary>
	static void Press(float x, float y) { Host.mousePosition = At(x, y); Host.SetMouseButton(0, true); Host.Step(); }
	static void MoveTo(float x, float y) { Host.mousePosition = At(x, y); Host.Step(); }
	static void Release() { Host.SetMouseButton(0, false); Host.Step(); }
	/// <summary>
	/// Press, one move and release, each on its own frame, so a drag lasts three steps.
	/// </summary>
	static void Drag(float x, float y, float toX, float toY) { Press(x, y); MoveTo(toX, toY); Release(); }
	/// <summary>
	/// Measures the full 3D distance, so z must also be within 0.01 of 0. The failure message
	/// prints the actual vector.
	/// </summary>
	static void Near(float x, float y, Vector3 a) { Assert.True((new Vector3(x, y, 0) - a).magnitude < 0.01f, a + ""); }
	static Sprite Blank() { return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); }

	/// <summary>
	/// SetParent(null) keeps the object at the root. Position is set after parenting, so x and y
	/// are world coordinates.
	/// </summary>
	static T Add<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component
	{
		T c = new GameObject(name).AddComponent<T>();
		c.transform.SetParent(parent);
		c.transform.position = new Vector3(x, y, 0);
		return c;
	}

	// A sprite with a unit box collider, the other components, then T.
	static T Body<T>(string name, float x, float y, params Type[] more) where T : Component
	{
		// The renderer and collider exist before the extra types are added, and T is added last.
		var go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
		go.transform.position = new Vector3(x, y, 0);
		foreach (Type t in more) go.AddComponent(t);
		return go.AddComponent<T>();
	}

	// A dragged cooking tool, levels below the scene controller.
	static T Tool<T>(int levels, params Type[] more) where T : Component
	{
		// Example: Tool<X>(2) builds scene/table/X, so the Receiver is X's grandparent. With 1
		// level the Receiver is the direct parent.
		var tool = Body<T>(typeof(T).Name, 0, 0, more);
		Transform parent = Add<Receiver>("scene").transform;
		// Runs levels - 1 times, adding one "table" per extra level.
		for (int i = 1; i < levels; i++) parent = Add<Transform>("table", 0, 0, parent);
		tool.transform.SetParent(parent);
		return tool;
	}

	// The scene controller the cooking tools report to (none in src).
	class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Private and never called here; reached only by method name through messages from the
		/// tools.
		/// </summary>
		void OnFinished() { log.Add("OnFinished"); }
		void OnRotate() { log.Add("OnRotate"); }
		void DropFinished() { log.Add("DropFinished"); }
	}

	// In the open mini IAP popup the player watches the rewarded video.
	static void WatchVideoInPopup()
	{
		// The popup gets two seconds before its video button is clicked and two more after the ad
		// ends. By then it must be gone.
		Host.Run(2f);
		// The chained assignment sets both the network flag and the ad-ready flag to true.
		PluginManager.netAvailable = PluginManager.Instance.rewardAdReady = true;
		Click(IapPopUp.Instance.btnVideo);
		PluginManager.Instance.FinishAd(true);
		PluginManager.netAvailable = false;
		Host.Run(2f);
		Assert.False(IapPopUp.Instance);
	}

	// The scene's hidden photo preview: ShareUI, its buttons and "bg/photo".
	static ShareUI ShareDialog()
	{
		// Starts inactive like the scene's preview. Buttons are direct children, and the image
		// sits at "bg/photo", the paths the tests look up.
		var dialog = new GameObject("PhotoPreView");
		dialog.SetActive(false);
		foreach (string b in new[] { "BtnFaceBook", "BtnSave", "BtnTwitter", "BtnEmail" })
			new GameObject(b, typeof(Button)).transform.SetParent(dialog.transform);
		var photo = new GameObject("photo").AddComponent<Image>();
		photo.transform.SetParent(new GameObject("bg").transform);
		photo.transform.parent.SetParent(dialog.transform);
		photo.sprite = Blank();
		dialog.AddComponent<Animator>();
		return dialog.AddComponent<ShareUI>();
	}

	[Fact]
	public void PhotoIsSavedAsPngAndShared()
	{
		var cam = Add<Camera>("CaptureCamera");
		// LeftBottom (-2, -1.5) and RightTop (2, 1.5) span 4 by 3 units, which is 400 by 300 px at
		// 100 px a unit, the photo size expected below.
		Add<Transform>("LeftBottom", -2, -1.5f);
		Add<Transform>("RightTop", 2, 1.5f);
		var holder = new GameObject("Trainning");
		// The holder stays inactive, so Trainning's Awake never runs. Its fields are wired here
		// and OnBtnTakePhoto is called directly.
		holder.SetActive(false);
		var scene = holder.AddComponent<Trainning>();
		var share = ShareDialog();
		(scene.capturer, scene.photoPreView) = (Add<Capturer>("Capturer"), share.gameObject);
		scene.capturer.captureCamera = cam;
		// the preview's design-time sprite is a project asset
		var placeholder = Resources.Load<Sprite>("ui/motion/1");
		share.transform.Find("bg/photo").GetComponent<Image>().sprite = placeholder;
		scene.OnBtnTakePhoto();
		Host.Run(1f);

		var shown = share.transform.Find("bg/photo").GetComponent<Image>().sprite.texture;
		// The placeholder's texture must still exist after the preview sprite is replaced, so the
		// project asset is not destroyed.
		Assert.True(placeholder.texture);
		// One capture render, and the shown texture has the size of the LeftBottom to RightTop
		// area.
		Assert.Equal((1, 400, 300), (cam.renderCount, shown.width, shown.height));
		Assert.Null(cam.targetTexture); // the photo's render texture is let go
		string path = GameData.instance.getPhotoSaveToSharePath();
		Assert.Equal(path, share.shareImgPath);
		byte[] file = File.ReadAllBytes(path);
		// The saved file must start with the PNG signature bytes.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, file[..4]);
		var read = new Texture2D(1, 1);
		Assert.Equal((true, 400, 300), (read.LoadImage(file), read.width, read.height));
		// After a second the dialog is active and fully scaled up.
		Assert.Equal((true, 1f), (share.gameObject.activeSelf, share.transform.localScale.x));
		// a second photo frees the first one's texture
		scene.OnBtnTakePhoto();
		// A destroyed Unity object compares false, so this checks that the first photo's texture
		// was destroyed.
		Assert.False(shown);
		Assert.Empty(Debug.errors);
	}

	[Fact]
	public void ShareDialogSavesSharesCloses()
	{
		var share = ShareDialog();
		UIManager.instance.ShowDialog(share.gameObject);
		share.shareImgPath = "/p/toShare.png";
		Host.Run(1f);
		var sdk = PluginManager.Instance;
		// With permission granted the save goes ahead, and exactly one toast is expected.
		sdk.permissionGranted = true;
		Click(share.transform.Find("BtnSave").GetComponent<Button>());
		Assert.Single(sdk.internalSDk.toasts);
		// The hidden social buttons' listeners hand the path on.
		foreach (string b in new[] { "BtnFaceBook", "BtnTwitter", "BtnEmail" })
			share.transform.Find(b).GetComponent<Button>().onClick.Invoke();
		Assert.Equal(3, sdk.sharePlugin.shares.Count);
		// Only the ending is checked: each share record ends with "|" followed by the image path.
		Assert.All(sdk.sharePlugin.shares, s => Assert.EndsWith("|/p/toShare.png", s));

		share.OnClose();
		// At 0.45 s the close animation is midway in scale. By 1.15 s the dialog is inactive.
		Host.Run(0.45f);
		Assert.InRange(share.transform.localScale.x, 0.01f, 0.99f);
		Host.Run(0.7f);
		Assert.False(share.gameObject.activeSelf);
	}

	[Fact]
	public void HideDialogShrinksThenHides()
	{
		GameObject first = new GameObject("Levels"), next = new GameObject("HowTo");
		next.SetActive(false);
		UIManager.instance.HideDialog(first, next);
		// At 0.25 s the first dialog is shrinking. By 0.55 s it is hidden and the next one is
		// shown.
		Host.Run(0.25f);
		Assert.InRange(first.transform.localScale.x, 0.2f, 0.8f);
		Host.Run(0.3f);
		Assert.Equal((false, true), (first.activeSelf, next.activeSelf));
	}

	[Fact]
	public void GameDataSlotsAndKeys()
	{
		var data = GameData.instance;
		var photos = new string[12];
		// Each path gets a file so the listing finds it. The 11th path equals the 1st and the
		// stored index ends at 1, so ten slots are reused in a cycle.
		for (int i = 0; i < 12; i++) File.WriteAllBytes(photos[i] = data.getPhotoSavePath(), new byte[1]);
		Assert.Equal((photos[0], 1), (photos[10], PlayerPrefs.GetInt("PhotoSavedIndexKey")));
		var list = data.listAllPhoto();
		// Ten entries despite twelve writes, ordered back from the last slot used: 1, 0, then 9.
		Assert.Equal((photos[1], photos[0], photos[9], 10), (list[0], list[1], list[2], list.Count));
		for (int i = 0; i < 6; i++)
		{
			// Six faces are saved with type indexes 0 to 5.
			var face = data.getNewFaceSavePath(i);
			File.WriteAllBytes(face.faceIcon, new byte[1]);
			File.WriteAllBytes(face.face, new byte[1]);
		}
		// Only five come back, type 5 first and then type 4, and the first icon's file name ends
		// in NewFaceIcon0.png.
		var faces = data.listAllNewFace();
		Assert.EndsWith("/NewFaceIcon0.png", faces[0].faceIcon);
		Assert.Equal((5, 5, 4), (faces.Count, faces[0].typeIndex, faces[1].typeIndex));

		// The position is stored as a Vector3 string with one decimal and parses back to the same
		// vector.
		data.setSupriseEffectInfo(new SupriseEffectInfo { pos = new Vector3(1.5f, -2, 0), customHeadPath = "h.png" }, 3);
		Assert.Equal("(1.5, -2.0, 0.0)", PlayerPrefs.GetString("SupriseHeadPos"));
		Assert.Equal(new Vector3(1.5f, -2, 0), data.getSupriseEffectInfo(0).pos);
		data.unlockSuprise(2);
		data.setSurpriseIndex(9);
		Assert.Equal((1, 7, true), (PlayerPrefs.GetInt("SurpriseUnlockKey2"), data.getSurpriseIndex(), data.isSupriseUnlocked(2)));
		// In auto mode the light does not count as opened. Setting it opened switches the state to
		// eOn and stores 1.
		data.setFlashLightState(GameData.FlashlightState.eAuto);
		Assert.False(data.flashLightOpened());
		data.setFlashLightOpened(true);
		Assert.Equal((GameData.FlashlightState.eOn, 1), (data.getFlashLightState(), PlayerPrefs.GetInt("FlashLightOpendKey")));
		Assert.Equal(data.getVideoSaveDir() + data.generateVideoName() + ".avi", data.getVideoSavePath());
	}

	[Fact]
	public void DragAndScaleMovesScalesTurnsDrops()
	{
		// dragRect is static and outlives a test, so it is reset. The 6 by 6 Canvas around the
		// origin does not reach x = 4, where the last drag ends.
		DragAndScale.dragRect = null;
		Add<RectTransform>("Canvas").sizeDelta = new Vector2(6, 6);
		var sr = Body<DragAndScale>("sticker", 0, 0).GetComponent<SpriteRenderer>();
		var t = sr.transform;
		// With usefull off, a press leaves alpha at 1. With it on, the sticker shows alpha 0.8 and
		// scale 1.03 while held.
		DragAndScale.usefull = false;
		Press(0, 0);
		Assert.Equal(1f, sr.color.a);
		Release();
		DragAndScale.usefull = true;
		Press(0, 0);
		Assert.Equal((0.8f, 1.03f), (sr.color.a, t.localScale.x));
		// A 2nd finger turns a quarter about the 1st, then they part 150 px every other frame.
		var a = new Touch { position = new Vector2(400, 500), phase = TouchPhase.Moved };
		var b = new Touch { position = new Vector2(600, 500), deltaPosition = new Vector2(-200, 200), phase = TouchPhase.Moved };
		Host.SetTouches(a, b);
		Host.Step();
		Assert.Equal(90f, t.eulerAngles.z, 1);
		b.phase = TouchPhase.Stationary;
		// b moves 150 px on the 14 odd frames, 2100 px in all, so the finger gap grows from 200 to
		// 2300 px. The scale still ends between 2.5 and 2.75.
		for (int i = 0; i < 28; i++)
		{
			b.position += new Vector2(i % 2 * 150, 0);
			Host.SetTouches(a, b);
			Host.Step();
		}
		Assert.InRange(t.localScale.x, 2.5f, 2.75f);
		// With touches cleared the mouse is still held from the press at the origin. Releasing at
		// (1, 0) drops the sticker there with alpha back to 1 and z at 0.
		Host.SetTouches();
		MoveTo(0.5f, 0);
		MoveTo(1, 0);
		Release();
		Assert.Equal((1f, 0f, 1f), (sr.color.a, t.position.z, t.position.x));
		Press(1, 0);
		MoveTo(2, 0);
		MoveTo(4, 0);
		// The drag to x = 4 ends with the sticker destroyed.
		Assert.True(t == null);
	}

	[Fact]
	public void TouchScaleAndPressSwitchClick()
	{
		var touch = new GameObject("BtnPlay", typeof(Image), typeof(Button)).AddComponent<UITouchScale>();
		touch.onTouchDown.AddListener(Log("down"));
		touch.onTouchClick.AddListener(Log("click"));
		// Lets the new components go through one frame before pointer events arrive.
		Host.Step();
		var e = new PointerEventData(null);
		touch.OnPointerDown(e);
		Host.Run(0.12f);
		// After 0.12 s the pressed button is squashed: wider than 1.08 and shorter than 0.92.
		Assert.True(touch.transform.localScale.x > 1.08f && touch.transform.localScale.y < 0.92f);
		touch.OnPointerClick(e);
		Assert.Equal("button_common", GameObject.Find("[AudioManager]").GetComponent<AudioSource>().clip.name);
		// While not interactable, down and click add nothing, so the log keeps one "down" and one
		// "click".
		touch.GetComponent<Button>().interactable = false;
		touch.OnPointerDown(e);
		touch.OnPointerClick(e);

		var sw = Body<PressSwitch>("switch", 0, 0);
		// Mask 1 selects only layer 0, the layer new objects get.
		sw.layerMask = 1;
		sw.onPress.AddListener(Log("press"));
		sw.onClick.AddListener(Log("tap"));
		sw.onRelease.AddListener(Log("release"));
		// A tap gives press, tap, release. The drag to (2, 0) gives press and release but no tap.
		Tap(At(0, 0));
		Drag(0, 0, 2, 0);
		// At pixel (500, 500) with a 1000 px size, the Image covers the whole screen, and the tap
		// under it reaches the switch not at all.
		Add<Image>("Panel", 500, 500).rectTransform.sizeDelta = new Vector2(1000, 1000); // UI
		Tap(At(0, 0));
		Assert.Equal(new[] { "down", "click", "press", "tap", "release", "press", "release" }, log);
	}

	[Fact]
	public void SpriteTouchLockUnlocksByVideo()
	{
		new GameObject("Canvas").tag = "Canvas";
		// A record under the lock's id dated 25 hours earlier. The lock sprite still appears, so
		// this record does not unlock it.
		PlayerPrefs.SetString("tree", DateTime.Now.AddHours(-25).Ticks.ToString());
		var lk = Body<SpriteTouchLock>("tree", 0, 0);
		(lk.lockType, lk.id, lk.layerMask, lk.adUnlockSprite) = (SpriteTouchLock.LockType.Video, "tree", 1, Blank());
		lk.onClick.AddListener(Log("click"));
		lk.onUp.AddListener(Log("up"));
		Host.Step();
		Assert.NotNull(lk.transform.Find("lockSprite"));
		// A one-second hold and release gives only "up", no click, while locked.
		Press(0, 0);
		Host.Run(1f);
		Release();
		Assert.Equal(new[] { "up" }, log);
		// A locked tap logs "up" and opens the popup that WatchVideoInPopup needs. After
		// unlocking, a tap logs "click" before "up".
		Tap(At(0, 0));
		WatchVideoInPopup();
		Assert.Null(lk.transform.Find("lockSprite"));
		Assert.True(UnlockManager.instance.GetSpriteUnlockStatus(lk));
		Tap(At(0, 0));
		Assert.Equal(new[] { "up", "up", "click", "up" }, log);
	}

	[Fact]
	public void ToolIconButtonUnlocksByVideo()
	{
		new GameObject("Canvas").tag = "Canvas";
		var tool = new GameObject("brush", typeof(Image), typeof(Toggle)).AddComponent<ToolIconButton>();
		(tool.lockType, tool.id, tool.adUnlockSprite) = (ToolIconButton.LockType.Video, "brush", Blank());
		tool.onClickEvent.AddListener(Log("used"));
		Host.Step();
		// The lock image does not catch raycasts, so clicks still reach the toggle and the tool.
		Assert.False(tool.transform.Find("lockImg").GetComponent<Image>().raycastTarget);
		var toggle = tool.GetComponent<Toggle>();
		Click(toggle);
		Click(tool);
		// Clicking the tool while locked opened the popup. Unlocking removes lockImg but does not
		// fire onClickEvent, so the log stays empty until the next toggle click.
		WatchVideoInPopup();
		Assert.Null(tool.transform.Find("lockImg"));
		Assert.Empty(log);
		Click(toggle);
		Assert.Single(log);
	}

	[Fact]
	public void DragLineAndRectBoundTheDrag()
	{
		var line = Body<SpriteDragLine>("bead", 0, 0, typeof(SpriteDrag));
		(line.dragStartPos, line.dragEndPos) = (Add<Transform>("start"), Add<Transform>("end", 4, 2));
		Press(0, 0);
		// The pointer at (6, 3) is past the segment's end, and the bead stops at the end point (4,
		// 2).
		MoveTo(6, 3);
		Near(4, 2, line.transform.position);
		MoveTo(2, 3);
		Release();
		// The pointer at (2, 3) leaves the bead at (2, 1), on the segment from (0, 0) to (4, 2).
		Near(2, 1, line.transform.position);
		var rect = Body<SpriteDragRect>("card", 0, -3, typeof(SpriteDrag));
		(rect.leftBottom, rect.rightTop) = (Add<Transform>("lb", -1, -4), Add<Transform>("rt", 1, -2));
		Press(0, -3);
		MoveTo(0.5f, -2.5f);
		MoveTo(3, -3);
		// The move to (3, -3) leaves the rect from (-1, -4) to (1, -2). The card stays at its last
		// position instead of stopping at the edge point (1, -3).
		Near(0.5f, -2.5f, rect.transform.position);
	}

	[Fact]
	public void ScrollsAndProgressBar()
	{
		var events = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		RectTransform view = Add<RectTransform>("View"), content = Add<RectTransform>("Content", 0, 0, view);
		(view.sizeDelta, content.sizeDelta) = (new Vector2(800, 600), new Vector2(2000, 1500));
		var h = ScrollRectHelper.instance;
		h.ScrollToLeft(view, content, 1f);
		Host.Run(0.5f);
		// Mid-scroll the EventSystem is disabled, so no input arrives during the animation. It is
		// re-enabled when the scroll ends.
		Assert.Equal((-600f, false), ((float)Math.Round(content.anchoredPosition.x / 100) * 100, events.enabled));
		Host.Run(0.6f);
		Assert.Equal((0f, true), (content.anchoredPosition.x, events.enabled));
		h.ScrollToTop(view, content, 1f);
		Host.Run(1.1f);
		// -900 is the content height 1500 minus the view height 600.
		Assert.Equal(-900f, content.anchoredPosition.y);
		h.ScrollOffsetY(view, content, 10, 1f);
		Host.Run(1.1f);
		Assert.InRange(content.anchoredPosition.y, -650f, -550f);

		var list = Add<ScrollRect>("List");
		var btns = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			// Casting i to Direction gives one button per direction, in the order the click
			// comment lists.
			var c = (btns[i] = new GameObject("Btn", typeof(Image)).AddComponent<Button>()).gameObject.AddComponent<ScrollButtonController>();
			(c.scrollRect, c.direction, c.disX, c.disY) = (list, (ScrollButtonController.Direction)i, 0.25f, 0.25f);
		}
		var bar = Add<ProgressBar>("Bar");
		bar.bar = Add<Image>("Fill");
		Host.Step();
		Array.ForEach(btns, Click); // up, down, right
		bar.SetProgressValue(1f, 0.6f);
		Host.Run(0.5f);
		Assert.Equal((0.75f, 0.25f), (list.verticalNormalizedPosition, list.horizontalNormalizedPosition));
		// With these arguments the fill has reached 0.3 after half a second and 0.6 once done.
		Assert.Equal((Image.Type.Filled, 0.3f), (bar.bar.type, (float)Math.Round(bar.bar.fillAmount, 1)));
		Host.Run(0.6f);
		bar.SetProgressValue(1f, 0.2f);
		Host.Run(1f);
		// A later call with 0.2 leaves the fill at 0.6, not lower.
		Assert.Equal(0.6f, bar.bar.fillAmount, 1);
	}

	[Fact]
	public void InteractionUtileSwitchesInput()
	{
		var tool = Body<SpriteDrag>("tool", 0, 0).gameObject;
		var touch = Body<SpriteTouch>("ball", 0, 3);
		touch.transform.SetParent(tool.transform);
		var ui = InteractionUtile.instance;
		// With drag, touches and colliders off, the drag leaves the tool at the origin, and the
		// child touch and its collider are disabled.
		ui.DisableDragAndCollider(tool);
		ui.DisableTouches(tool);
		ui.DisableBoxColliders(tool);
		Drag(0, 0, 1, 0);
		Near(0, 0, tool.transform.position);
		Assert.False(touch.enabled || touch.GetComponent<BoxCollider2D>().enabled);
		ui.EnableDragAndCollider(tool);
		ui.EnableTouches(tool);
		ui.EnableBoxCollider(tool);
		Drag(0, 0, 1, 0);
		Near(1, 0, tool.transform.position);
		Assert.True(touch.enabled && touch.GetComponent<BoxCollider2D>().enabled);
		var btn = new GameObject("BtnOk", typeof(Image)).AddComponent<Button>();
		// The button stays non-interactable for the given second, then comes back on by itself.
		ui.DisableButton(btn, 1f);
		Host.Run(0.9f);
		Assert.False(btn.interactable);
		Host.Run(0.2f);
		Assert.True(btn.interactable);
	}

	[Fact]
	public void OverlaysLoadingAndHintFinger()
	{
		BlockLayer.Show();
		BlockLayer.Show("BlockLayer");
		BlockLayer.Remove();
		// The plain Remove takes away the first layer at once. The delayed Remove takes away the
		// second after half a second.
		BlockLayer.Remove(0.5f);
		Host.Run(0.4f);
		Assert.Equal((false, true), (GameObject.Find("BlockLayer(Clone)"), GameObject.Find("BlockLayer2(Clone)")));
		Host.Run(0.2f);
		Assert.Null(GameObject.Find("BlockLayer2(Clone)"));
		Assert.Equal(1.2f, Loading.Create().transform.Find("Content/Bg").localScale.y, 3);

		var finger = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Finger/finger")).transform;
		var hand = finger.GetComponentInChildren<SpriteRenderer>();
		FingerScript.doMoveFinger(finger, Vector3.zero, new Vector3(2, 0, 0), 1f);
		Host.Run(1.1f);
		Assert.False(hand.enabled);
		// When the hint is hidden, the finger is back at its start point.
		Near(0, 0, finger.position);
		Host.Run(2.4f); // the hint repeats after two seconds
		Assert.True(hand.enabled);
		FingerScript.HideFinger(finger.gameObject);
		Host.Run(1f);
		Assert.False(finger.gameObject.activeSelf);
		// Hidden mid-move, halfway to (2, 0).
		Near(1, 0, finger.position);
	}

	[Fact]
	public void FrameAndReelAnimations()
	{
		var star = new GameObject("star");
		star.SetActive(false);
		var img = star.AddComponent<Image>();
		var frames = star.AddComponent<SerizalFrameAnimation>();
		(frames.sprites, frames.isLoop) = (new[] { Blank(), Blank(), Blank() }, false);
		star.SetActive(true);
		frames.Play();
		Host.Run(0.05f);
		// After 0.05 s the non-looping animation shows the third frame. One more frame deactivates
		// the object.
		Assert.Equal((frames.sprites[2], true), (img.overrideSprite, star.activeSelf));
		Host.Step();
		Assert.False(star.activeSelf);

		var sw = Add<TextureSwitch>("mop");
		var asset = sw.gameObject.AddComponent<DynamicAsset>();
		var cache = sw.gameObject.AddComponent<GameObjectCache>();
		(sw.path, sw.isOneLoop, sw.switchInterval, asset.url) = (new[] { "a.png", "b.png", "c.png" }, true, 1, "a.png");
		// The cache records the url and position before playing. ResetData restores both below.
		cache.CacheData();
		sw.Play();
		Host.Run(0.2f);
		Assert.Equal("c.png", asset.url);
		sw.transform.position = Vector3.one;
		cache.ResetData();
		Assert.Equal(("a.png", Vector3.zero), (asset.url, sw.transform.position));

		// The sprite's rect starts 200 px into the texture, which sets the _Rect x values asserted
		// after the first frame.
		var part = Sprite.Create(new Texture2D(400, 100), new Rect(200, 0, 200, 100), Vector2.zero); // not at the origin
		var sr = Add<SpriteRenderer>("reel");
		var ui = Add<Image>("reelUI");
		(sr.sprite, ui.sprite) = (part, part);
		sr.gameObject.AddComponent<ReelAnimation>().onEnd.AddListener(Log("end"));
		ui.gameObject.AddComponent<ReelAnimationUI>().onEnd.AddListener(Log("end"));
		Host.Step();
		Assert.Equal((-1f, -200f), (sr.material.GetVector("_Rect").x, ui.material.GetVector("_Rect").x));
		Host.Run(0.3f);
		Assert.Empty(log);
		Host.Run(0.5f);
		// By 0.8 s both reels have raised onEnd, and _Rect z reads 1 on the renderer and 0 on the
		// Image.
		Assert.Equal((2, 1f, 0f), (log.Count, (float)Math.Round(sr.material.GetVector("_Rect").z, 1), ui.material.GetVector("_Rect").z));
	}

	[Fact]
	public void TimedActionsAndHourGlass()
	{
		Transform ellipse = Add<EllipseAngularAction>("e").transform, oval = Add<EllipseLinearAction>("o").transform;
		// A 45 degree step. Both points fit an ellipse with half-axes 2 and 1: the linear action
		// gives (2 cos 45°, sin 45°), and the angular action gives the point on the 45° ray, x = y
		// = 2/√5.
		Host.Step(0.125f); // an eighth of a turn
		Near(0.894f, 0.894f, ellipse.position);
		Near(1.414f, 0.707f, oval.position);

		var turn = Add<RotationAction>("r").transform;
		var glow = Add<SpriteRenderer>("g");
		glow.gameObject.AddComponent<DoAlphaAction>();
		var circle = Add<CircleAngularAction>("c");
		(circle.useStopAngle, circle.stopAngle) = (true, Mathf.PI / 2);
		circle.OnStop = g => log.Add("stop");
		var glass = Add<HourGlass>("hg");
		(glass.sand, glass.up, glass.down, glass.totalTime) = (Add<Image>("sand"), Add<Transform>("up"), Add<Transform>("down"), 1);
		(glass.upPos, glass.downPos) = (Add<Transform>("upPos", 0, 1), Add<Transform>("downPos", 0, -1));
		// Sand frames change over the glass's one-second total, and then it reports finished and
		// hides the sand.
		glass.OnStart();
		Host.Step();
		Host.Run(0.25f);
		Assert.Equal(90f, turn.eulerAngles.z, 0);
		Assert.Equal(Resources.Load<Sprite>("hourglass/hourglass_s0"), glass.sand.overrideSprite);
		Host.Run(0.2f);
		Assert.Equal(Resources.Load<Sprite>("hourglass/hourglass_s1"), glass.sand.overrideSprite);
		Host.Run(0.55f);
		Assert.Equal((0.5f, true, false), ((float)Math.Round(glow.color.a, 1), glass.isFinished, glass.sand.gameObject.activeSelf));
		Host.Run(1f);
		Assert.Equal((1f, 1), ((float)Math.Round(glow.color.a, 1), log.Count));
		// With the stop angle at π/2 the circle halts at (0, 2) and calls OnStop once.
		Near(0, 2, circle.transform.position);
	}

	[Fact]
	public void DropItemsSettleOrAreDestroyed()
	{
		var plate = Add<PolygonCollider2D>("plate");
		var petals = new GameObject[2];
		for (int i = 0; i < 2; i++)
			(petals[i] = new GameObject("petal", typeof(BoxCollider2D), typeof(Rigidbody2D))).AddComponent<DropItem>().triggerCollider = plate;
		petals[0].GetComponent<DropItem>().OnTrigger += () => log.Add("in");
		petals[1].GetComponent<DropItem>().OnDestory += g => log.Add("lost");
		Host.Step();
		var body = petals[0].GetComponent<Rigidbody2D>();
		petals[1].GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3); // gravity (not simulated)
		petals[0].SendMessage("OnTriggerEnter2D", plate);
		// Entering the plate's trigger logs "in" at once and sets gravity to zero.
		Assert.Equal((1, 0f), (log.Count, body.gravityScale));
		Host.Run(1.1f);
		Assert.Equal(Vector2.zero, body.velocity);
		// About a second later the settled petal's velocity is zero and its Rigidbody2D is
		// removed.
		Assert.Null(petals[0].GetComponent<Rigidbody2D>());
		Host.Run(1f);
		// The petal still moving downward is destroyed, raising OnDestory, while the settled one
		// stays.
		Assert.True(petals[1] == null && petals[0] != null);
		Assert.Equal(new[] { "in", "lost" }, log);
	}

	[Fact]
	public void SnowParticlesAndMenuTicks()
	{
		var snow = Add<Snow>("Snow");
		var fx = new GameObject[3];
		for (int i = 0; i < 3; i++) fx[i] = Add<ParticleSystem>("flake", 0, 0, new GameObject("fx").transform).transform.parent.gameObject;
		(snow.Blizzard, snow.FastSnow, snow.FluffySnow) = (fx[0], fx[1], fx[2]);
		Host.Step();
		Tap(new Vector3(500, 961)); // the second button, "FastSnow"
		Assert.Equal(new[] { false, true, false }, Array.ConvertAll(fx, f => f.activeSelf));
		Tap(new Vector3(500, 911)); // "Close"
		Assert.DoesNotContain(fx, f => f.activeSelf);

		var ps = Add<ParticleSystem>("spark", 0, 0, new GameObject("burst").transform);
		ps.transform.parent.gameObject.AddComponent<CFX_ShurikenThreadFix>();
		// Emission is off straight after creation and turns on, with playback, after one frame.
		Assert.False(ps.enableEmission);
		Host.Step();
		Assert.True(ps.enableEmission && ps.isPlaying);

		var menu = Add<MenuUI>("Menu");
		var list = Add<Transform>("content", 0, 0, Add<Transform>("bg", 0, 0, menu.transform));
		// Twenty inactive items, each with a "tick" child. An ingredient's enum value is its
		// item's child index.
		for (int i = 0; i < 20; i++) Add<Transform>("tick", 0, 0, Add<Transform>("item", 0, 0, list)).parent.gameObject.SetActive(false);
		menu.ingredients = new[] { MenuUI.Ingredient.egg3, MenuUI.Ingredient.salt5g };
		Host.Step();
		var egg = list.GetChild((int)MenuUI.Ingredient.egg3);
		// A listed ingredient's item is shown with its tick hidden, while unlisted items such as
		// index 0 stay hidden.
		Assert.Equal((true, false, false), (egg.gameObject.activeSelf, egg.GetChild(0).gameObject.activeSelf, list.GetChild(0).gameObject.activeSelf));
		menu.SetItemFinished(MenuUI.Ingredient.egg3);
		Assert.True(egg.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void TapEatAndTextureScaler()
	{
		var painter = Add<RenderTexturePainter>("cake");
		painter.isErase = true;
		var capture = painter.gameObject.AddComponent<ScreenCaptureRect>();
		(capture.renderCamera, capture.captureList) = (Camera.main, new[] { painter.transform });
		var eat = painter.gameObject.AddComponent<TapEat>();
		(eat.painter, eat.screenCaptureRect) = (painter, capture);
		eat.onEateDone += () => log.Add("done");
		Host.Run(1f);
		Func<float, float> alphaAt = u => painter.renderTexture.Sample(u, 0.5f).a;
		Tap(At(0, 0));
		// The first tap erases the centre (alpha 0 at u 0.5) and leaves the edge at u 0.9.
		Assert.Equal((0f, 1f, 0), (alphaAt(0.5f), alphaAt(0.9f), log.Count)); // the first measure is the baseline
		Assert.True(GameObject.Find("Bit(Clone)").GetComponent<Particle2DSystem>().isPlaying);
		Host.Run(1f);
		Tap(At(0.5f, 0));
		Assert.Equal((1, false), (log.Count, eat.enableEat)); // blank capture: the share's 0.01 floor
		var first = capture.Capture();
		Assert.True(capture.Capture() && !first); // a new capture frees the one before

		var src = new Texture2D(4, 2);
		var big = TextureScaler.scaled(src, 8, 4);
		// scaled returns a new 8 by 4 texture. scale below resizes the source in place. Both leave
		// no active RenderTexture behind.
		Assert.Equal((8, 4, false), (big.width, big.height, big.dirty));
		Assert.Null(RenderTexture.active);
		TextureScaler.scale(src, 2, 1);
		Assert.Equal((2, 1, false), (src.width, src.height, src.dirty));
		Assert.Null(RenderTexture.active);
	}

	[Fact]
	public void CuttingMachineCutsThreeLines()
	{
		var machine = Tool<CuttingMachine>(1, typeof(SpriteDrag), typeof(Animation));
		(machine.inPos, machine.lines, machine.doughs) = (Add<Transform>("in"), new Transform[3], new Transform[3]);
		for (int i = 0; i < 3; i++)
		{
			(machine.lines[i] = Add<BoxCollider2D>("line" + (i + 1), 0, 2).transform).gameObject.SetActive(i == 0);
			machine.doughs[i] = Add<Transform>("dough", i, -3);
		}
		for (int i = 0; i < 3; i++)
		{
			Drag(0, 0, 0, 2);
			// A cut hides its line, turns off dragging and shows the next line.
			Assert.False(machine.lines[i].gameObject.activeSelf || machine.GetComponent<SpriteDrag>().enabled);
			Assert.True(i == 2 || machine.lines[i + 1].gameObject.activeSelf);
			machine.SendMessage("OnCutEnd"); // the cut clip's end event
			Host.Run(0.6f);
			// Each dough starts at y = -3 and ends lower by a shrinking amount: -3.3, -3.2, -3.1
			// for cuts 1 to 3.
			Assert.Equal(-3.3f + 0.1f * i, machine.doughs[i].position.y, 3);
		}
		Assert.Equal(new[] { "cutflour1", "cutflour2", "cutflour3" }, machine.GetComponent<Animation>().played);
		// Only after the third cut does the directly parented Receiver get OnFinished, once.
		Assert.Equal(new[] { "OnFinished" }, log);
	}

	[Fact]
	public void RollingPinRollsAndTurns()
	{
		var stick = Tool<StickForFlour>(2, typeof(SpriteDrag));
		stick.flour = Add<DynamicAsset>("dough").gameObject;
		(stick.flop = Add<DynamicAsset>("flop").gameObject).AddComponent<BoxCollider2D>();
		Press(0, 0);
		// After 3.5 s of holding, the flop shows its third flour image.
		Host.Run(3.5f);
		Release();
		Assert.Equal("5pretzel_cut/6/flour3.png", stick.flop.GetComponent<DynamicAsset>().url);
		Host.Run(0.6f);
		// 0.6 s after release the pin has turned 90 degrees and sent OnRotate up to the Receiver
		// two levels above.
		Assert.Equal((90f, "OnRotate"), ((float)Math.Round(stick.transform.eulerAngles.z), log[0]));
		Press(0, 0);
		Host.Run(8.6f);
		// A further 8.6 s hold finishes the rolling and turns off dragging.
		Assert.True(stick.isFinished && !stick.GetComponent<SpriteDrag>().enabled);
		Assert.Equal("5pretzel_cut/6/dough_original7.png", stick.flour.GetComponent<DynamicAsset>().url);
	}

	[Fact]
	public void FlopSpoonPoursOnTheGriddle()
	{
		var flop = Tool<FlopSpoon>(2, typeof(SpriteDrag));
		Add<BoxCollider2D>("griddle", 3, 0);
		(flop.posForDrop = Add<Transform>("drop", 3, 1)).rotation = Quaternion.Euler(0, 0, 30);
		SpriteRenderer onSpoon = Add<SpriteRenderer>("onSpoon"), onGriddle = Add<SpriteRenderer>("onGriddle");
		onGriddle.color = Color.clear;
		(flop.ps, flop.flopOnSpoon, flop.flopOnGriddle, flop.flop) = (Add<ParticleSystem>("steam"), onSpoon.transform, onGriddle.transform, Add<Transform>("batter"));
		Drag(0, 0, 3, 0);
		Host.Run(1.1f);
		// 1.1 s after the drop onto the griddle, the spoon has moved to the drop point (3, 1) and
		// taken its 30 degree rotation.
		Near(3, 1, flop.transform.position);
		Assert.Equal((30f, true), ((float)Math.Round(flop.transform.eulerAngles.z), flop.ps.isPlaying));
		Host.Run(1.1f);
		// Another 1.1 s moves the batter from spoon to griddle (alphas 0 and 1), marks the spoon
		// finished and sends DropFinished once.
		Assert.Equal((0f, 1f, true), (onSpoon.color.a, onGriddle.color.a, flop.isFinished));
		Assert.Equal(new[] { "DropFinished" }, log);
	}
}
