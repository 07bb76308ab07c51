/*
 * Central UI helper that persists across scene loads. It switches scenes, opens store and rating
 * popups from prefabs cached in static fields, plays pop-in and pop-out tweens with DOTween, and
 * blocks input by toggling the scene's EventSystem. The static popup methods need only a parent
 * canvas. LockScreen and UnlockScreen both look up an object named "EventSystem", so the active
 * scene must contain one. The instance getter creates a host object when no UIManager has woken up
 * yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIManager : MonoBehaviour {
	private static UIManager _instance;
	
	//屏幕加载动画
	public enum Direction {
		None,
		Left,
		Right,
		Top,
		Bottom
	}

	public int playCount = 0;

	public Transform[] scrollList;

	/// <summary>
	/// Each popup prefab is loaded from Resources on first use and then reused for all later calls.
	/// </summary>
	private static GameObject miniStorePrefab;
	private static GameObject mainStorePrefab;

	private static GameObject rateusPrefab;
	private static GameObject rateusPrefab2;

	private const float enterTime = 1f;
	private const float exitTime = 1f;

	public static UIManager instance {
		get {
            if(UIManager._instance == null) {
                // AddComponent runs Awake at once while isAwakeInit is still true. The new object
                // is therefore already persistent and registered before the flag is cleared.
                GameObject obj = new GameObject();
                obj.name = "UIManager";
                UIManager._instance = obj.AddComponent<UIManager>();
                UIManager._instance.isAwakeInit = false;
            }
			return UIManager._instance;
		}
	}

	/// <summary>
	/// Defaults to true, so an instance placed in a scene registers itself and survives scene
	/// loads.
	/// </summary>
	private bool isAwakeInit = true;
	void Awake() {
        if(isAwakeInit) {
		    DontDestroyOnLoad(this.gameObject);
            UIManager._instance = this;
        }
	}

	public string preScene = string.Empty;

	// 切换场景
	public void OpenScene(string sceneName, float delayTime = 0f, bool syncOpen = false) {
		StartCoroutine(OpenSceneCoroutine(sceneName, delayTime, syncOpen));
	}
		
	private IEnumerator OpenSceneCoroutine(string sceneName, float delayTime, bool syncOpen = false) {
		if (string.IsNullOrEmpty(sceneName)) {
			yield return 0;
		}
		// delayTime is in seconds; 0 still waits one frame.
		yield return new WaitForSeconds(delayTime);

		// A synchronous open loads sceneName directly and then starts re-enabling input. Otherwise
		// the scene named "Loading" is loaded.
		if (syncOpen) {
			SceneManager.LoadScene(sceneName);
			UIManager.instance.UnlockScreen();
		} else {
			SceneManager.LoadScene("Loading");
			yield return 0;
		}
	}
	public static void OpenHomeScene(float delayTime = 0f, bool syncOpen = false, bool playAnimation = false) {
		instance.OpenScene("Home", delayTime, syncOpen);
	}

	// 展示商店
	public static void ShowMiniStoreUI(Transform canvas, ClickHandle handle, bool isDeco = false) {
		// The popup is skipped when there is no canvas or when StoreUI.showing is already set, so
		// a second mini store does not stack.
		if (canvas != null && !StoreUI.showing) {
			if (miniStorePrefab == null) {
				miniStorePrefab = Resources.Load<GameObject>("Prefabs/MiniStore");
			}
			GameObject obj = GameObject.Instantiate(miniStorePrefab);
			obj.transform.SetParent(canvas);
			// The popup starts at zero scale and grows to 0.9 over 0.7 s, after a 0.1 s delay,
			// with an OutBack overshoot.
			obj.transform.localScale = Vector3.zero;
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"), 1);
			obj.transform.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
			// Offsets of ±2000 stretch the rect far past its anchors, so the backdrop covers the
			// whole canvas.
			obj.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
			obj.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);

			// The handler is attached whether or not the prefab already carries the component.
			MiniStoreUI store = obj.GetComponent<MiniStoreUI>();
			if (store == null) {
				store = obj.AddComponent<MiniStoreUI>();
			}
			store.clickHandle = handle;
			if (isDeco) {
				store.ShowDecoBtn();
			}
		}
	}
	public static void ShowMainStoreUI(Transform canvas) {
		if (canvas != null) {
			if (mainStorePrefab == null) {
				mainStorePrefab = Resources.Load<GameObject>("Prefabs/MainStore");
			}
			GameObject obj = GameObject.Instantiate(mainStorePrefab);
			obj.transform.SetParent(canvas);
			// The root stays at full size so its backdrop is visible at once; only the child
			// "Container" pops in. Find returns null if the prefab lacks that child.
			obj.transform.localScale = Vector3.one;
			Transform container = obj.transform.Find("Container");
			container.transform.localScale = Vector3.zero;
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"), 1);
			container.transform.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
			obj.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
			obj.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);

			MainStoreUI store = obj.GetComponent<MainStoreUI>();
			if (store == null) {
				store = obj.AddComponent<MainStoreUI>();
				store.enabled = true;
			}
		}
	}

	public static void ShowRateus(Transform canvas) {
		if (canvas != null) {
			if (rateusPrefab == null) {
				rateusPrefab = Resources.Load<GameObject>("Prefabs/RateUsPopUp");
			}
			GameObject obj = GameObject.Instantiate(rateusPrefab);
			obj.transform.SetParent(canvas);
			obj.transform.localScale = Vector3.one;
			Transform container = obj.transform.Find("Container");
			container.localScale = Vector3.zero;
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"), 1);
			container.transform.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
			obj.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
			obj.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);


            RateUsPopUp rateus = obj.GetComponent<RateUsPopUp>();
			if (rateus == null) {
				rateus = obj.AddComponent<RateUsPopUp>();
			}
            // The popup is given the canvas it was opened on.
            rateus.canvas = canvas;
		}
	}

    public static void ShowRateus2(Transform canvas) {
        if (canvas != null) {
            if (rateusPrefab2 == null) {
                rateusPrefab2 = Resources.Load<GameObject>("Prefabs/RateUsSecondPopUp");
            }
            GameObject obj = GameObject.Instantiate(rateusPrefab2);
            obj.transform.SetParent(canvas);
            obj.transform.localScale = Vector3.one;
            Transform content = obj.transform.Find("Content");
            content.localScale = Vector3.zero;
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"), 1);
            // Here the root object itself is tweened to 0.9 scale.
            obj.transform.DOScale(Vector3.one * 0.9f, 0.7f).SetEase(Ease.OutBack).SetDelay(0.1f);
            obj.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
            obj.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);


            ConfirmPopUpController rateus = obj.GetComponent<ConfirmPopUpController>();
            if (rateus == null) {
                rateus = obj.AddComponent<ConfirmPopUpController>();
            }
            // Agreeing records that the user rated and opens the SDK's rate prompt. Declining
            // resets the level-complete counter kept by UnlockManager.
            rateus.Show("Your suggestion and comments will be taken into consideration for our next app.", agree => {
                if(agree) {
                    UnlockManager.instance.SaveRateused();
                    PluginManager.Instance.internalSDk.rateUs();
                } else {
                    UnlockManager.instance.ResetLvCompleteCount();
                }
            });
        }
    }

    /// <summary>
    /// A non-positive unlockTime, such as the default -1, leaves input blocked until UnlockScreen
    /// is called.
    /// </summary>
    public void LockScreen(float unlockTime = -1f) {
        StartCoroutine(LockScreenCoroutine(unlockTime));
    }

    public void UnlockScreen() {
        StartCoroutine(UnlockScreenCoroutine(0f));
    }

    public IEnumerator LockScreenCoroutine(float unlockTime) {
        // Disabling happens after a short 0.01 s wait, not in the same frame as the call.
        yield return new WaitForSeconds(0.01f);
        GameObject go = GameObject.Find("EventSystem");
        EventSystem eventSystem = go.GetComponent<UnityEngine.EventSystems.EventSystem>();
        eventSystem.enabled = false;

        if (unlockTime > 0f) {
            // A positive unlockTime schedules re-enabling. For example, LockScreen(2f) blocks
            // input for about 2 s plus the initial 0.01 s wait.
            StartCoroutine(UnlockScreenCoroutine(unlockTime));
        }
    }

    public IEnumerator UnlockScreenCoroutine(float time) {
        yield return new WaitForSeconds(time);
        GameObject go = GameObject.Find("EventSystem");
        EventSystem eventSystem = go.GetComponent<UnityEngine.EventSystems.EventSystem>();
        // The EventSystem always ends enabled when this coroutine completes.
        eventSystem.enabled = false;

        eventSystem.enabled = true;
    }

	public static void DestroyChildren(Transform transform) {
		Transform transChild = null;
		// Destroy is deferred to the end of the frame, so childCount and the child indices stay
		// valid while the loop runs.
		for (int i = 0, count = transform.childCount; i < count; i++) {
			transChild = transform.GetChild(i);
			GameObject.Destroy(transChild.gameObject);
		}
	}

	/// <summary>
	/// Grows the dialog from zero to 1.1 over 0.5 s, then settles to 1.0 over 0.2 s for a bounce.
	/// The dialog is activated before the tween so it is visible as it grows.
	/// </summary>
	public void ShowDialog(GameObject dialog) {
		float normalScale = 1f;
		float bigScale = 1.1f;
		dialog.transform.localScale = Vector3.zero;
		dialog.SetActive(true);
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"), 1);
		dialog.transform.DOScale(new Vector3(bigScale, bigScale, 1f), 0.5f).OnComplete(() => {
			dialog.transform.DOScale(new Vector3(normalScale, normalScale, 1f), 0.2f);
		});
	}

	/// <summary>
	/// The dialog shrinks to zero over 0.5 s and is deactivated only when the tween ends. The
	/// optional next dialog is shown after that, so the two never animate together.
	/// </summary>
	public void HideDialog(GameObject dialog, GameObject next = null) {
		float normalScale = 0;
		dialog.transform.DOScale(new Vector3(normalScale, normalScale, 1f), 0.5f).OnComplete(() => {
			dialog.SetActive(false);
			if (next != null) {
				ShowDialog(next);
			}
		});
	}

	// 离开场景
	public void ExitScene(GameObject go, Direction direction = Direction.Right) {
		Vector3 moveDir = Vector3.zero;
		switch (direction) {
		case Direction.Left:
			moveDir = new Vector3(-1, 0, 0);
			break;
		case Direction.Right:
			moveDir = new Vector3(1, 0, 0);
			break;
		case Direction.Top:
			moveDir = new Vector3(0 ,1 , 0);
			break;
		case Direction.Bottom:
			moveDir = new Vector3(0, -1 , 0);
			break;

		}
		// The step is 7.68 units horizontally or 11.36 units vertically. For example, Left from
		// (1, 0, 0) moves to (-6.68, 0, 0). With None the target equals the start, but OnExitScene
		// still runs after exitTime.
		Vector3 des = go.transform.position + new Vector3(7.68f * moveDir.x, 11.36f * moveDir.y, 0);
		go.transform.DOMove(des, exitTime).OnComplete( () => {
			OnExitScene(go);
		});
	}

	/// <summary>
	/// Left empty here; subclasses can override it to act once the exit tween finishes.
	/// </summary>
	protected virtual void OnExitScene(GameObject go) {
	}
}
