/*
 * Drives the map scene: on start it snapshots the role through a dedicated camera into two sprites
 * and fills in the star score. After loading ends in LoadEnd, it either sweeps the camera across
 * the stage (when arriving from Home) or, while the match is still locked and a star is due, flies
 * a star to the score. Button handlers block further taps, play a click, then load a scene, open a
 * popup, or scale the map panel in or out. While the panel is hidden and dragging is allowed,
 * swipes in Update move the main camera between x 0 and the CameraRange maximum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine.Events;

public class Map : Performance {

    public Transform map;
    public Transform lead;
    public Transform matchDoor;

    /// <summary>
    /// Assigned in SetRankingInfo; while it is null, ShowRank creates a fresh ranking popup on each
    /// call.
    /// </summary>
    private RankingController alert;
    public GameObject dialog;

    public GameObject scoreStar;
    public GameObject scoreSlider;
    public GameObject scoreLabel;

    public Camera roleCamera;
    public Transform rolePos;

    /// <summary>
    /// Snapshot render texture and the two sprites cut from it; m_tempRoleSpr's texture has its
    /// partly transparent pixels turned opaque white.
    /// </summary>
    private RenderTexture m_Rt;
    private Sprite m_roleSpr;
    private Sprite m_tempRoleSpr;

    public Text roleName;
    public Image roleImg;
    public Image tempImg;

    public Button btnRank;
    public Button btnVideo;

    /// <summary>
    /// Screen position where the current press began; reset to zero after each release.
    /// </summary>
    private Vector3 touchBeginPos = Vector3.zero;

    public GameObject uiCanvas;

    public void SetRoleImg(Sprite sr,Sprite tsr)
    {
        roleImg.sprite = sr;
        tempImg.sprite = tsr;
    }

    public void SetRoleInfo()
    {
        // Falls back to a fixed default name when none is saved; also runs on each UPDATE_NAME
        // message while this component is enabled.
        roleName.text = PlayerPrefs.GetString("RoleName","雪莉");
    }

    public void OnHome (Button btn)
    {
        btn.interactable = false;
        SceneManager.LoadScene ("Home");
        AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f, 0, true);
    }

    public void OnRoleInfo(Button btn)
    {
        InteractionUtile.instance.DisableButton(btn,1f);
        // Hands the popup both snapshot sprites taken in ScreenPlayShow.
        RoleInfoController.CreateAlert().Show(m_roleSpr,m_tempRoleSpr);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1f, 0, true);
    }

    /// <summary>
    /// Reuses the prebuilt popup from SetRankingInfo when one exists; otherwise builds a new one.
    /// </summary>
    private void ShowRank()
    {
        if (null != alert)
        {
            alert.Show();
            return;
        }
        RankingController.CreateAlert().Show();
    }

    public void OnRank(Button btn)
    {
        InteractionUtile.instance.DisableButton(btn,1f);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1f, 0, true);
        ShowRank();
    }

    public void OnVideo(Button btn)
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1f, 0, true);
        InteractionUtile.instance.DisableButton(btn, 1f);
        VideoShowController.CreateAlert().Show();
    }

    public void OnStore(Button btn)
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1f, 0, true);
        InteractionUtile.instance.DisableButton(btn, 1f);
        UIManager.ShowMainStoreUI(GameObject.Find ("Canvas/PopCanvas").transform);
    }

    public void OnMainRole(Button btn)
    {
        // Closes the map panel: the main UI becomes interactable again and the lead can't be
        // touched during the 0.5 s shrink. The panel is deactivated only when the shrink ends,
        // which also lets Update resume swipe handling.
        uiCanvas.GetComponent<CanvasGroup>().interactable = true;

        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1f, 0, true);
        InteractionUtile.instance.DisableTouchAndCollider(lead.gameObject);
        this.map.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            InteractionUtile.instance.EnableTouchAndCollider(lead.gameObject);
            this.map.gameObject.SetActive(false);
        });
    }

    public void OnMainRole(GameObject go)
    {
        // Opens the map panel only while it is hidden; a second tap while it is shown does
        // nothing.
        FingerScript.HideFinger(finger);

        if(!map.gameObject.activeSelf)
        {
            uiCanvas.GetComponent<CanvasGroup>().interactable = false;

            // Stops running camera tweens, such as a swipe or star pan, so they don't fight this
            // move back to x 0.
            Camera.main.transform.DOKill();
            Vector3 temp = new Vector3(0,this.transform.localPosition.y,this.transform.localPosition.z);
            float time = 0.5f;
            Camera.main.transform.DOLocalMoveX(temp.x, time).OnComplete(() =>
            {
            });
            AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f, 0, true);
            InteractionUtile.instance.DisableTouchAndCollider(go);
            this.map.gameObject.SetActive(true);
            // Starts from zero scale so the OutBack tween pops the panel open; the tapped object
            // stays untouchable until the tween finishes.
            this.map.localScale = Vector3.zero;
            this.map.transform.DOScale(Vector3.one, 0.5f).SetEase (Ease.OutBack).OnComplete(() =>
            {
                InteractionUtile.instance.EnableTouchAndCollider(go);
            });
        }
    }

    public void OnMakeUp(Button btn)
    {
        UIManager.instance.LockScreen (1f);
        // Makeup choices are reset before the MakeUp scene loads, so each visit starts fresh.
        GameData.instance.ResetMakeup();
        AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f, 0, true);
        ButtonAction (btn, "MakeUp");
    }

    public void OnDressUp(Button btn)
    {
        UIManager.instance.LockScreen (1f);
        AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f, 0, true);
        // Dress-up choices are reset before the DressUp scene loads.
        GameData.instance.ResetDressup();
        ButtonAction (btn, "DressUp");
    }

    public void OnGraffiti(Button btn)
    {
        UIManager.instance.LockScreen (1f);
        AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f, 0, true);
        ButtonAction (btn, "Graffiti");
    }

    public void OnTrainning(Button btn)
    {
        UIManager.instance.LockScreen (1f);
        AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3", true), 1f, 0, true);
        ButtonAction (btn, "Trainning");
    }

    public void OnMatch(GameObject go)
    {
        FingerScript.HideFinger(finger);

        // The one-second lock is at once replaced by a -1 lock, which the scheduled callback
        // releases with UnlockScreen before loading Match a second later; this lets the particles
        // and sound play out first.
        UIManager.instance.LockScreen(1f);
        PlayOKParticles (go.transform,Vector3.zero);
        AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("shiny.mp3", true), 1f, 0, true);
        UIManager.instance.LockScreen (-1f);
        ScheduleManager.Schedule (() => {
            UIManager.instance.UnlockScreen ();
            SceneManager.LoadScene ("Match");
        }, 1f);
    }

    /// <summary>
    /// Fades the parent Image's alpha to 1 three times over 0.1 s each, about 0.3 s in all, then
    /// loads the scene. The callers' one-second screen lock keeps taps out meanwhile.
    /// </summary>
    private void ButtonAction(Button btn,string sceneName)
    {
        btn.transform.parent.GetComponent<Image>().DOFade(1f,0.1f).SetLoops(3).OnComplete (() => {
            SceneManager.LoadScene (sceneName);
        });
    }

    protected override void Start()
    {
        // The module is entered again in LoadEnd.
        ModuleManager.Instance.EnterModule("dailycare1.0_map", false);
        base.Start ();
        AudioManager.Instance.PlayBgMusic (AudioPathManager.Instance.GetBGMusicPath ("3 - select", true), true, true);

        // Takes the role snapshot and fills in the name and images before the first frame ends.
        StartCoroutine("SetRoleAboutInfo");
        ShowStar (GameData.instance.GetStar ());
        ShowLoading (-1f);
        Breath (lead.gameObject);
    }

    void ShowAD()
    {
        // Skipped when ads were removed by purchase. The block layer stays for one second after an
        // ad shows and is removed at once when none does.
        if (!PluginManager.Instance.IsAdRemovedByIAP) {
            BlockLayer.Show ("Prefabs/BlockLayer2");
            if (PluginManager.Instance.adsPlugin.ShowAd (2722)) {
                BlockLayer.Remove (1f);
            } else {
                BlockLayer.Remove (0f);
            }
        }
    }

    protected override void LoadEnd()
    {
        // Arriving from Home plays the stage sweep and the enter-map line. Otherwise a star is
        // flown in only when one is due and the match is still locked; DisableStar runs on both of
        // those branches.
        if (UIManager.instance.preScene == "Home") {
            UIManager.instance.preScene = string.Empty;
            ModuleManager.Instance.EnterModule ("dailycare1.0_map", false);
            ShowStage ();
            Say ("enter map", dialog);
        } else {
            ModuleManager.Instance.EnterModule("dailycare1.0_map", false);
            if(GameData.instance.ShouleAddStar() && !GameData.instance.MatchUnlocked())
            {
                GameData.instance.DisableStar();
                // The lead is re-enabled when the star's flight ends, not here.
                AddStar(1,lead.gameObject);
            }else
            {
                GameData.instance.DisableStar();
                InteractionUtile.instance.EnableTouchAndCollider(lead.gameObject);
            }
        }

        // Cleared on every path, so the next load is not taken as an arrival from Home.
        UIManager.instance.preScene = string.Empty;
        btnRank.gameObject.SetActive (false);
        btnVideo.gameObject.SetActive (false);
    }
    protected void ShowStar(int starNumber)
    {
        // The score is shown out of a fixed 3; for example, 2 stars gives the label "2/3" and a
        // slider value of about 0.667.
        int totalNum = 3;
        if(GameData.instance.MatchUnlocked())
        {
            // Once the match is unlocked, the door appears, the screen is unlocked and the finger
            // hint points at the door.
            matchDoor.gameObject.SetActive(true);
            UIManager.instance.UnlockScreen();
            FingerScript.doUpdownFinger(finger.transform, matchDoor.position);
            InteractionUtile.instance.EnableTouchAndCollider(matchDoor.gameObject);
        }

        scoreLabel.GetComponent<Text>().text = starNumber + "/" + totalNum;
        scoreSlider.GetComponent<Slider>().value = starNumber * 1.0f / totalNum;
    }

    protected void AddStar(int pStarNumber,GameObject go = null)
    {
        // Always adds exactly one star; the returned total drives the score display.
        int starNumber = GameData.instance.AddStar(1);
        if(null != go)
        {
            // The star appears 2 units above the object and flies to the score icon. Meanwhile the
            // camera pans to the right edge over the same time, so both moves end together; the
            // score only updates on arrival.
            GameObject star = Instantiate(Resources.Load<GameObject>("Prefabs/star"));
            star.transform.position = go.transform.position + new Vector3(0, 2, 0);
            star.transform.localScale = Vector3.one;
            float xMax = this.GetComponent<CameraRange>().GetXMax();
            Vector3 screenPos = new Vector3(xMax, Camera.main.transform.position.y, Camera.main.transform.position.z);
            // The duration equals the camera's distance to the edge; for example, from x 0 with an
            // xMax of 6 the flight takes 6 s.
            float time = ComputeShowTime(Camera.main.transform.position,screenPos);
            Camera.main.transform.DOLocalMoveX(screenPos.x, time);
            Vector3 endPos = scoreStar.transform.position;
            star.transform.DOMove(endPos, time,false).OnComplete(() =>
            {
                DestroyImmediate(star);
                ShowStar(starNumber);
                InteractionUtile.instance.EnableTouchAndCollider(lead.gameObject);
            });
            // Two 0.5 s spins, about one second in all, whatever the flight time.
            star.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360).SetLoops(2);
        }else
        {
            ShowStar(starNumber);
        }
    }

    void Update()
    {
        // Swipes count only while the map panel is hidden and dragging is allowed.
        if(map.gameObject.activeSelf||!GameManager.Instance.canDrag)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            touchBeginPos = Input.mousePosition;
            // Any new press hides the hint finger.
            FingerScript.HideFinger(finger);
            return;
        }

        if(Input.GetMouseButtonUp(0))
        {
            // A release more than 20 pixels right of the press pans to x 0, and more than 20
            // pixels left pans to xMax. Anything smaller is treated as a tap and ignored.
            if (Input.mousePosition.x - touchBeginPos.x > 20f)
            {
                Vector3 temp = new Vector3(0, Camera.main.transform.position.y, Camera.main.transform.position.z);
                float time = ComputeShowTime(Camera.main.transform.position, temp);
                // Swipe pans run at twice the ComputeShowTime speed; for example, 4 units takes 2
                // s.
                time = time / 2;
                Camera.main.transform.DOLocalMoveX(temp.x, time).OnComplete(() =>
                {
                });
            }
            else if (Input.mousePosition.x - touchBeginPos.x < -20f)
            {
                float xMax = this.GetComponent<CameraRange>().GetXMax();
                Vector3 temp = new Vector3(xMax, Camera.main.transform.position.y, Camera.main.transform.position.z);
                float time = ComputeShowTime(Camera.main.transform.position, temp);
                time = time / 2;
                Camera.main.transform.DOLocalMoveX(temp.x, time).OnComplete(() =>
                {

                });
            }
            touchBeginPos = Vector3.zero;
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so the listener is removed again in OnDisable.
        Messenger.AddListener("UPDATE_NAME", SetRoleInfo);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("UPDATE_NAME", SetRoleInfo);
    }

    /// <summary>
    /// The role snapshot's render texture and the two textures cut from it are made anew on each
    /// visit, so they are freed with the map.
    /// </summary>
    void OnDestroy()
    {
        if (m_Rt != null)
        {
            Destroy(m_Rt);
        }
        if (m_roleSpr != null)
        {
            Destroy(m_roleSpr.texture);
            Destroy(m_tempRoleSpr.texture);
        }
    }

    /// <summary>
    /// Builds the ranking popup ahead of time, hidden at zero scale, for ShowRank to reuse.
    /// </summary>
    void SetRankingInfo()
    {
        alert = RankingController.CreateAlert();
        alert.transform.localScale = Vector3.zero;
    }

    IEnumerator SetRoleAboutInfo()
    {
        // Screen-sized with a 32-bit depth buffer, so the whole camera view fits.
        m_Rt = new RenderTexture(Screen.width, Screen.height, 32);
        ScreenPlayShow();

        SetRoleInfo();
        SetRoleImg(m_roleSpr,m_tempRoleSpr);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Renders roleCamera once into the cleared render texture and copies the result into two
    /// textures. tex is kept as rendered; in showTex each partly transparent pixel becomes opaque
    /// white, while fully transparent and fully opaque pixels keep their colour. Both sprites are
    /// cut from the same square at rolePos's screen point.
    /// </summary>
    private void ScreenPlayShow()
    {
        RenderTexture.active = m_Rt;
        // Cleared to transparent so that only what roleCamera draws has any alpha.
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = null;

        roleCamera.targetTexture = m_Rt;
        roleCamera.Render();
        // Detached so the camera stops drawing into the texture after this single render.
        roleCamera.targetTexture = null;
        
        Texture2D tex = new Texture2D(m_Rt.width, m_Rt.height, TextureFormat.RGBA32, false);

        // ReadPixels reads from the active RenderTexture; it stays active for the reads below.
        RenderTexture.active = m_Rt;
        tex.ReadPixels(new Rect(0,0,m_Rt.width,m_Rt.height),0,0);
        tex.Apply();

        Texture2D showTex = new Texture2D(m_Rt.width, m_Rt.height, TextureFormat.RGBA32, false);
        showTex.ReadPixels(new Rect(0, 0, m_Rt.width, m_Rt.height), 0, 0);
        showTex.Apply();

        showTex.ReadPixels(new Rect(0, 0, m_Rt.width, m_Rt.height), 0, 0);
        RenderTexture.active = null;
        Color[] imgPixels = showTex.GetPixels();
        for (int i = 0; i < imgPixels.Length; i++)
        {
            if (imgPixels[i].a > 0 && imgPixels[i].a < 1)
                imgPixels[i] = new Color(1, 1, 1, 1);
        }

        // Applied so that the whitened pixels are uploaded and shown.
        showTex.SetPixels(imgPixels);
        showTex.Apply();

        Vector3 pos = Camera.main.WorldToScreenPoint(rolePos.position);
        // The square's side scales with screen height using integer maths: 160 pixels at a height
        // of 800, 216 at 1080 (160*1080/800), and 144 at 720. Its lower-left corner is rolePos's
        // screen point.
        m_roleSpr = Sprite.Create(tex,
            new Rect(pos.x, pos.y, 160 * Screen.height / 800, 160 * Screen.height / 800), Vector2.zero);

        m_tempRoleSpr = Sprite.Create(showTex,
            new Rect(pos.x, pos.y,160 * Screen.height / 800, 160 * Screen.height / 800), Vector2.zero);
        Debug.Log("OK");
    }

    /// <summary>
    /// Speed is fixed at 1 unit per second, so the duration equals the distance; for example, 3
    /// units takes 3 s.
    /// </summary>
    float ComputeShowTime(Vector3 fromPos, Vector3 toPos)
    {
        float speed = 1.0f;
        return Vector3.Distance(fromPos, toPos) / speed;
    }

    /// <summary>
    /// Moves the camera to the left edge, then the right edge, then back to x 0, timing each leg by
    /// its distance. The screen stays locked and the lead untouchable until the last leg ends.
    /// </summary>
    void ShowStage()
    {
        UIManager.instance.LockScreen(-1f);
        InteractionUtile.instance.DisableTouchAndCollider(lead.gameObject);
        float xMin = this.GetComponent<CameraRange>().GetXMin();
        float xMax = this.GetComponent<CameraRange>().GetXMax();
        Vector3 toPos = new Vector3(xMin, Camera.main.transform.position.y, Camera.main.transform.position.z);
        float time = ComputeShowTime(Camera.main.transform.position, toPos);
        Camera.main.transform.DOLocalMoveX(toPos.x, time).OnComplete(() =>
        {
            // Positions are read from the camera as each leg starts, so each duration matches the
            // distance actually left.
            toPos = new Vector3(xMax, Camera.main.transform.position.y, Camera.main.transform.position.z);
            time = ComputeShowTime(Camera.main.transform.position, toPos);
            Camera.main.transform.DOLocalMoveX(toPos.x, time).OnComplete(() =>
            {
                toPos = new Vector3(0.0f, Camera.main.transform.position.y, Camera.main.transform.position.z);
                time = ComputeShowTime(Camera.main.transform.position,toPos);
                Camera.main.transform.DOLocalMoveX(toPos.x, time).OnComplete(() =>
                {
                    Debug.Log("deco");
                    UIManager.instance.UnlockScreen();
                    InteractionUtile.instance.EnableTouchAndCollider(lead.gameObject);
                    // Putting the finger on the Pop layer at order 4 draws it above sprites on
                    // lower layers.
                    finger.transform.Find("finger").GetComponent<SpriteRenderer>().sortingLayerName = "Pop";
                    finger.transform.Find("finger").GetComponent<SpriteRenderer>().sortingOrder = 4;
                    FingerScript.doUpdownFinger(finger.transform, new Vector3(-0.5f, 0.5f, 0.0f));
                });
            });
        });
    }
}
