/*
 * Runs a makeup mini-game on a Bones2D armature inherited from Player. A short delay after Start,
 * it parents paintable overlay objects (brow, eyeline, eye shadow, eyelash, blusher, mouth) onto
 * named armature slots, replays saved makeup choices, and moves the overlays to the "Capture"
 * layer. Makeup(sortName, index) records the current category and item, binds one or two
 * painter/checker pairs into the shared painter and checker arrays, resets them, and loads the
 * item texture as their paint source. Draw must be called every frame by its owner: it paints at
 * the pen nib while the mouse is held, and at half coverage OnComplete applies the item to the
 * armature or the shadow sprites. Pupil and hair choices skip painting and change the armature
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Bones2D;
using UnityEngine.UI;
public class MakeupPlayer : Player
{
    //------------------------ brow
    public GameObject browCanvasPrefab;
    private GameObject browCanvas;
    //------------------------ eye line
    public GameObject eyelinePrefab;
    private GameObject eyeline;
    //------------------------ eye shadow
    public GameObject eyeshadowCanvasPrefab;
    private GameObject eyeshadowCanvas;
    public GameObject eyeshadowPrefab;
    private GameObject eyeshadow;
    public GameObject eyeshadowClosePrefab;
    private GameObject eyeshadowClose;
    //------------------------ eyelash
    public GameObject eyelashPrefab;
    private GameObject eyelash;
    //------------------------ blusher
    public GameObject brusherPrefab;
    private GameObject brusher;
    //----------------- mouth
    public GameObject mouthTopPrefab;
    private GameObject mouthTop;
    public GameObject mouthBottomPrefab;
    private GameObject mouthBottom;
    /// <summary>
    /// Two entries because the mouth paints upper and lower lips together. Every other category
    /// fills index 0 and nulls index 1. Each painter pairs with the checker at the same index. Both
    /// arrays stay null until Start allocates them, so Draw, Reset and Makeup must not run before
    /// then.
    /// </summary>
    private RenderTexturePainter[] painter = null;
    private PaintCompleteChecker[] checker = null;
    /// <summary>
    /// Path shown as a blank image when OnPaintStart clears the brow slot and when Reset clears eye
    /// shadow without a canvas.
    /// </summary>
    private string blankPath = "game/blank.png";
    /// <summary>
    /// Read by AddEyeshadow to decide whether the eye shadow canvas exists at all. Makeup and Reset
    /// check it again and then use that canvas, so it must not become true after the scheduled
    /// setup has run. It also gates hair changes in Makeup.
    /// </summary>
    public bool canDraw = false;
    /// <summary>
    /// Draw does nothing while this is null. The object must have a child named "nib", whose screen
    /// position is the paint point.
    /// </summary>
    public GameObject handlePen;
    /// <summary>
    /// Subtracted from the slot's own local z when placing overlays. For example, slot z 0 gives
    /// overlay local z -0.0001. The eyelash uses twice this offset, and the open eye shadow negates
    /// the result.
    /// </summary>
    const  float deltaZ = 0.0001f;

    /// <summary>
    /// True from ResetMakeup until OnComplete.
    /// </summary>
    bool started;
    /// <summary>
    /// Item path from the two-argument GetMakeupPath for the last Makeup call, e.g. ("brow", 3)
    /// gives "game/Stage1/brow_03.png". OnComplete applies it for brow and eyelash.
    /// </summary>
    string texturePath;
    string sortName;
    int itemIndex;
    /// <summary>
    /// Last texture delivered by ChangePaintTexture, whichever painter it went to. For the mouth,
    /// both loads write here and the later callback wins. OnComplete builds the eye shadow sprites
    /// from it.
    /// </summary>
    Texture2D curTexture;
    protected override void Start()
    {
        base.Start();
        // Sized two for the mouth's two halves.
        painter = new RenderTexturePainter[2];
        checker = new PaintCompleteChecker[2];
        // Setup is deferred 0.1 s. The Add methods must create the overlays before Makeup binds
        // them, and SetObjectsLayer must come last because it touches every overlay. Makeup or
        // Reset calls made before the delay elapses find the overlays still null.
        ScheduleManager.Schedule(() =>
        {
            AddBrow();
            AddEyeline();
            AddEyeshadow();
            AddEyelash();
            AddBrusher();
            AddMouth();
            Makeup();
            SetObjectsLayer();
        }, 0.1f);

    }



    void Update()
    {

    }

    void SetObjectsLayer()
    {
        // Only the overlay root objects move to this layer, not their children. The two eye shadow
        // sprites keep their prefab layer.
        int layer = LayerMask.NameToLayer("Capture");
        browCanvas.layer = layer;
        eyeline.layer = layer;
        // The canvas exists only when canDraw was true at AddEyeshadow time.
        if (eyeshadowCanvas != null)
        {
            eyeshadowCanvas.layer = layer;
        }
        eyelash.layer = layer;
        brusher.layer = layer;
        mouthTop.layer = layer;
        mouthBottom.layer = layer;
    }
    void Makeup()
    {
        // Each entry goes through Makeup, so whichever entry the dictionary enumerates last leaves
        // its category, item and texturePath as current.
        Dictionary<string, int> data = GameData.instance.GetMakeupData();
        foreach(KeyValuePair<string,int> pair in data)
        {
            Makeup(pair.Key, pair.Value);
        }
    }
    void ChangeBrow(string path)
    {
        ChangeClothByMesh(path, armature, "brow", () =>
        {
        });
    }

    void ChangeEyelash()
    {
        // Uses texturePath from the last Makeup call and swaps the eyelash_front slot image by
        // frame rather than by mesh.
        ChangeClothByFrame(texturePath, armature, "eyelash_front", () =>
        {
        });
    }

    void ChangeEyelash(int index)
    {
        // Index 0 gives "game/Stage1/eyelash_00.png", the same result as GetMakeupPath("eyelash",
        // 0).
        string path = "game/Stage1/eyelash_";
        string extension = $"{index.ToString("D2")}" + ".png";
        path = path + extension;
        ChangeClothByFrame(path, armature, "eyelash_front", () =>
        {
        });
    }
    void ChangeMouth()
    {
        // Reads the stored sortName and itemIndex. For example, "mouth" and 2 give
        // "game/Stage1/mouth_u_02.png" here and "mouth_d_02.png" below. OnComplete calls this only
        // when the current category is mouth.
        string path = GetMakeupPath(sortName, itemIndex, "u");
        ChangeClothByMesh(path, armature, "mouth_up", () =>
         {
         });
        path = GetMakeupPath(sortName, itemIndex, "d");
        ChangeClothByMesh(path, armature, "mouth_down", () =>
        {
        });
    }


    /// <summary>
    /// With index 0 it loads "mouth_u_00.png" and "mouth_d_00.png", whatever the last Makeup call
    /// was.
    /// </summary>
    void ChangeMouth(int index)
    {
        string path = GetMakeupPath("mouth", index, "u");
        ChangeClothByMesh(path, armature, "mouth_up", () =>
        {
        });
        path = GetMakeupPath("mouth", index, "d");
        ChangeClothByMesh(path, armature, "mouth_down", () =>
        {
        });
    }

    /// <summary>
    /// Clears the target before painting. The brow armature slot shows blank, the eyelash and mouth
    /// canvases are wiped, and eye shadow is left as is.
    /// </summary>
    void OnPaintStart()
    {
        switch (sortName)
        {
            case "brow":
                ChangeBrow(blankPath);
                break;
            case "eyelash":
                eyelash.GetComponent<RenderTexturePainter>().ResetCanvas();
                break;
            case "eyeshadow":
                break;
            case "mouth":
                mouthTop.GetComponent<RenderTexturePainter>().ResetCanvas();
                mouthBottom.GetComponent<RenderTexturePainter>().ResetCanvas();
                break;
        }
    }

    void OnComplete()
    {
        // Cleared first, so later Draw frames whose progress is still at or above 0.5 do not
        // re-enter.
        started = false;
        switch (sortName)
        {
            case "brow":
                ChangeBrow(texturePath);
                DisableMakeup();
                break;
            case "eyelash":
                ChangeEyelash();
                DisableMakeup();
                break;
            case "eyeshadow":
                // The sprites span the whole of curTexture with a centred pivot. Unlike brow,
                // eyelash and mouth, this case leaves the canvas active. Eyeline and blusher have
                // no case here, so completing them only clears started.
                if (texturePath != null && texturePath.Length > 0)
                {
                    eyeshadow.GetComponent<SpriteRenderer>().sprite =
                                  Sprite.Create(curTexture,
                                  new Rect(0, 0, curTexture.width, curTexture.height), new Vector2(0.5f, 0.5f));

                    eyeshadowClose.GetComponent<SpriteRenderer>().sprite =
                             Sprite.Create(curTexture,
                             new Rect(0, 0, curTexture.width, curTexture.height), new Vector2(0.5f, 0.5f));
                }

                break;
            case "mouth":
                ChangeMouth();
                DisableMakeup();
                break;
        }
    }

    public void Draw()
    {
        if (handlePen != null)
        {
            if (Input.GetMouseButton(0))
            {
                // With the mouth bound, both lips are painted at the same screen point and each
                // checker measures its own coverage. Whichever lip reaches 0.5 first triggers
                // OnComplete, and started then blocks the other.
                for (int i = 0; i < painter.Length; ++i)
                {
                    if (painter[i] != null && painter[i].isInited)
                    {
                        // WorldToScreenPoint returns pixel coordinates with z set to the distance
                        // from Camera.main, so a camera tagged MainCamera must exist.
                        Vector3 nibPos = Camera.main.WorldToScreenPoint(handlePen.transform.Find("nib").transform.position);
                        painter[i].Drawing(nibPos, null);
                        checker[i].Drawing(nibPos, null);

                        Debug.Log($"checker[{i}].Progress: {checker[i].Progress}");
                        // Half coverage counts as done, once: OnComplete clears started, which
                        // ResetMakeup sets again when a canvas is prepared for painting.
                        if (started && checker[i].Progress >= 0.5f)
                        {
                            painter[i].ShowScribbleComplete();
                            OnComplete();
                        }
                        else if (checker[i].Progress >= 0.1f)
                        {

                        }
                    }
                }
            }
            // True only on the release frame. EndDraw is sent even to painters that are not yet
            // inited. The checker at the same index comes from the same object, so that object is
            // expected to carry both components.
            if (Input.GetMouseButtonUp(0))
            {
                for (int i = 0; i < painter.Length; ++i)
                {
                    if (painter[i] != null)
                    {
                        painter[i].EndDraw();
                        checker[i].EndDraw();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Call only after the arrays are bound to a category. It re-arms completion, wipes both bound
    /// canvases and shows their objects.
    /// </summary>
    void ResetMakeup()
    {
        started = true;
        for (int i = 0; i < painter.Length; i++)
        {
            if (painter[i] != null)
            {
                painter[i].ResetCanvas();
                painter[i].gameObject.SetActive(true);
            }
            if (checker[i] != null)
            {
                checker[i].Reset();
                checker[i].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Hides only the currently bound objects; other categories' canvases keep their state.
    /// </summary>
    void DisableMakeup()
    {
        for (int i = 0; i < painter.Length; i++)
        {
            if (painter[i] != null)
            {
                painter[i].gameObject.SetActive(false);
            }
            if (checker[i] != null)
            {
                checker[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Every Add method follows one pattern. Assigning transform.parent keeps the world pose, so
    /// local position, scale and rotation are then overwritten to sit flush on the slot, and the
    /// sorting order is set to 3.
    /// </summary>
    public void AddBrow()
    {
        int order = 3;

        // The armature must contain this slot path, because Find returns null and the next uses of
        // slot would throw.
        Transform slot = armature.transform.Find("slots/brow/brow");


        browCanvas = GameObject.Instantiate(browCanvasPrefab);
        browCanvas.SetActive(true);
        browCanvas.transform.parent = slot;
        browCanvas.transform.localPosition = new Vector3(0f, 0f, slot.transform.localPosition.z - deltaZ);
        browCanvas.transform.localScale = Vector3.one;
        browCanvas.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(browCanvas.transform, order);
        ScheduleManager.Schedule(() =>
        {

        }, 0.1f);
    }



    public void AddEyeline()
    {
        int order = 3;

        Transform slot = armature.transform.Find("slots/eyelash_front/eyelash_front");


        eyeline = GameObject.Instantiate(eyelinePrefab);
        eyeline.SetActive(true);
        eyeline.transform.parent = slot;
        eyeline.transform.localPosition = new Vector3(-0.011f, -0.031f, slot.transform.localPosition.z - deltaZ);
        eyeline.transform.localScale = Vector3.one;
        eyeline.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(eyeline.transform, order);
    }

    /// <summary>
    /// Needs the canvas, so only valid when canDraw was set. It swaps the paintable canvas in for
    /// the shadow sprite.
    /// </summary>
    public void ShowEyeshadowCanvas()
    {
        eyeshadowCanvas.SetActive(true);
        eyeshadow.SetActive(false);
    }

    /// <summary>
    /// Only reactivates the sprite; the canvas keeps whatever active state it had.
    /// </summary>
    public void HideEyeshadowCanvas()
    {
        eyeshadow.SetActive(true);
    }


    public void AddEyeshadow()
    {
        int order = 3;
        Transform slot = armature.transform.Find("slots/eyelid/eyelid");

        // Parented to the eyelid slot at local z 0 with no offset. It is deactivated until
        // ResetMakeup activates it through Reset or Makeup.
        if (canDraw)
        {
            eyeshadowCanvas = GameObject.Instantiate(eyeshadowCanvasPrefab);
            eyeshadowCanvas.SetActive(true);
            eyeshadowCanvas.transform.parent = slot;
            eyeshadowCanvas.transform.localPosition = new Vector3(0f, 0f, 0);
            eyeshadowCanvas.transform.localScale = Vector3.one;
            eyeshadowCanvas.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            SetSortOrder(eyeshadowCanvas.transform, order);
            eyeshadowCanvas.SetActive(false);
        }

        // Sprite version on the eyelash_front slot with a negated offset. For example, slot z 0.5
        // gives local z -0.4999.
        eyeshadow = GameObject.Instantiate(eyeshadowPrefab);
        eyeshadow.SetActive(true);

        slot = armature.transform.Find("slots/eyelash_front/eyelash_front");
        eyeshadow.transform.parent = slot;
        eyeshadow.transform.localPosition = new Vector3(0f, 0.04f, -(slot.transform.localPosition.z - deltaZ));
        eyeshadow.transform.localScale = Vector3.one;
        eyeshadow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(eyeshadow.transform, order);


        //add close
        eyeshadowClose = GameObject.Instantiate(eyeshadowClosePrefab);
        eyeshadowClose.SetActive(true);
        slot = armature.transform.Find("slots/eyelid/eyelid");
        eyeshadowClose.transform.parent = slot;
        eyeshadowClose.transform.localPosition = new Vector3(0f, 0.04f, slot.transform.localPosition.z - deltaZ);
        eyeshadowClose.transform.localScale = Vector3.one;
        eyeshadowClose.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(eyeshadowClose.transform, order);
    }

    public void AddEyelash()
    {
        int order = 3;

        Transform slot = armature.transform.Find("slots/eyelash_front/eyelash_front");

        eyelash = GameObject.Instantiate(eyelashPrefab);
        eyelash.SetActive(true);
        eyelash.transform.parent = slot;
        // Twice the usual offset.
        eyelash.transform.localPosition = new Vector3(0f, 0.011f, slot.transform.localPosition.z - 0.0002f);
        eyelash.transform.localScale = Vector3.one;
        eyelash.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(eyelash.transform, order);
    }

    public void AddBrusher()
    {
        int order = 3;

        Transform slot = armature.transform.Find("slots/face_front/face_front");


        brusher = GameObject.Instantiate(brusherPrefab);
        brusher.SetActive(true);
        brusher.transform.parent = slot;
        brusher.transform.localPosition = new Vector3(0, -0.81f, slot.transform.localPosition.z - deltaZ);
        brusher.transform.localScale = Vector3.one;
        brusher.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(brusher.transform, order);
    }
    public void AddMouth()
    {
        int order = 3;

        // One overlay per lip slot; Makeup and Reset later bind them as painter index 0 (upper)
        // and 1 (lower).
        Transform mouth = armature.transform.Find("slots/mouth_up/mouth_up");
        mouthTop = GameObject.Instantiate(mouthTopPrefab);
        mouthTop.SetActive(true);
        mouthTop.transform.parent = mouth;
        mouthTop.transform.localPosition = new Vector3(0f, 0f, mouth.transform.localPosition.z - deltaZ);
        mouthTop.transform.localScale = Vector3.one;
        mouthTop.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(mouthTop.transform, order);

        mouth = armature.transform.Find("slots/mouth_down/mouth_down");
        mouthBottom = GameObject.Instantiate(mouthBottomPrefab);
        mouthBottom.SetActive(true);
        mouthBottom.transform.parent = mouth;
        mouthBottom.transform.localPosition = new Vector3(0f, 0f, mouth.transform.localPosition.z - deltaZ);
        mouthBottom.transform.localScale = Vector3.one;
        mouthBottom.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        SetSortOrder(mouthBottom.transform, order);
    }




    /// <summary>
    /// Restores item 0 on the armature slot, e.g. "game/Stage1/brow_00.png", without touching any
    /// painter.
    /// </summary>
    public void ResetBrow()
    {
        ChangeBrow(0);
    }

    public void ResetMouth()
    {
        ChangeMouth(0);
    }

    public void ResetEyelash()
    {
        ChangeEyelash(0);
    }


    /// <summary>
    /// Binds the same objects as Makeup but loads no texture, so the canvases are cleared and shown
    /// empty. It leaves sortName and texturePath unchanged. Pupil returns to item 0, and hair to
    /// style 1 whatever canDraw is.
    /// </summary>
    public void Reset(string pSortName)
    {
        switch (pSortName)
        {
            case "brow":
                painter[0] = browCanvas.GetComponent<RenderTexturePainter>();
                painter[1] = null;
                checker[0] = browCanvas.GetComponent<PaintCompleteChecker>();
                checker[1] = null;
                ResetMakeup();
                break;
            case "eyeline":
                painter[0] = eyeline.GetComponent<RenderTexturePainter>();
                painter[1] = null;
                checker[0] = eyeline.GetComponent<PaintCompleteChecker>();
                checker[1] = null;
                ResetMakeup();
                break;
            case "eyeshadow":
                // Cleared in both branches, so a blank shadow shows until a new item or a
                // completed painting arrives.
                eyeshadow.GetComponent<SpriteRenderer>().sprite = null;
                eyeshadowClose.GetComponent<SpriteRenderer>().sprite = null;
                // eyeshadowCanvas exists only when canDraw is set; otherwise the shadow is shown by
                // url, which goes back to blank so the same item can be picked again.
                if (canDraw)
                {
                    painter[0] = eyeshadowCanvas.GetComponent<RenderTexturePainter>();
                    painter[1] = null;
                    checker[0] = eyeshadowCanvas.GetComponent<PaintCompleteChecker>();
                    checker[1] = null;
                    ResetMakeup();
                }
                else
                {
                    eyeshadow.GetComponent<DynamicAsset>().url = blankPath;
                    eyeshadowClose.GetComponent<DynamicAsset>().url = blankPath;
                }
                break;
            case "eyelash":
                painter[0] = eyelash.GetComponent<RenderTexturePainter>();
                painter[1] = null;
                checker[0] = eyelash.GetComponent<PaintCompleteChecker>();
                checker[1] = null;
                ResetMakeup();
                break;
            case "blusher":
                painter[0] = brusher.GetComponent<RenderTexturePainter>();
                painter[1] = null;
                checker[0] = brusher.GetComponent<PaintCompleteChecker>();
                checker[1] = null;
                ResetMakeup();
                break;
            case "mouth":
                painter[0] = mouthTop.GetComponent<RenderTexturePainter>();
                painter[1] = mouthBottom.GetComponent<RenderTexturePainter>();
                checker[0] = mouthTop.GetComponent<PaintCompleteChecker>();
                checker[1] = mouthBottom.GetComponent<PaintCompleteChecker>();
                ResetMakeup();
                break;
            case "pupil":
                ChangePupil(0);
                break;

            case "hair":
                ChangeHair(1);
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Stores category and item before the switch, so even unknown categories overwrite them. The
    /// D2 format pads to at least two digits: 7 gives "07", 100 gives "100", and -3 gives "-03".
    /// </summary>
    public void Makeup(string pSortName, int pItemIndex)
    {
        sortName = pSortName;
        itemIndex = pItemIndex;
        texturePath = GetMakeupPath(pSortName, pItemIndex);
        Debug.Log("showDecoration: " + pSortName + pItemIndex);
        switch (pSortName)
        {
            case "brow":
                painter[0] = browCanvas.GetComponent<RenderTexturePainter>();
                painter[1] = null;
                checker[0] = browCanvas.GetComponent<PaintCompleteChecker>();
                checker[1] = null;
                ResetMakeup();
                // The canvas is reset before the texture arrives; the load is asynchronous, so the
                // paint source is set later by the callback.
                ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
                {
                });
                break;
            case "eyeline":
                painter[0] = eyeline.GetComponent<RenderTexturePainter>();
                painter[1] = null;
                checker[0] = eyeline.GetComponent<PaintCompleteChecker>();
                checker[1] = null;
                ResetMakeup();
                ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
                {
                });
                break;
            case "eyeshadow":
                if (canDraw)
                {
                    painter[0] = eyeshadowCanvas.GetComponent<RenderTexturePainter>();
                    painter[1] = null;
                    checker[0] = eyeshadowCanvas.GetComponent<PaintCompleteChecker>();
                    checker[1] = null;
                    ResetMakeup();
                    ChangePaintTexture(painter[0], texturePath, () =>
                    {

                    });
                }
                else
                {
                    // Without a canvas, the item is shown immediately by giving both shadow
                    // sprites its path as DynamicAsset url.
                    eyeshadow.GetComponent<DynamicAsset>().url = texturePath;
                    eyeshadowClose.GetComponent<DynamicAsset>().url = texturePath;

                }
                break;
            case "eyelash":
                {
                    painter[0] = eyelash.GetComponent<RenderTexturePainter>();
                    painter[1] = null;
                    checker[0] = eyelash.GetComponent<PaintCompleteChecker>();
                    checker[1] = null;
                    ResetMakeup();
                    ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
                    {

                    });
                }
                break;

            case "blusher":
                {
                    painter[0] = brusher.GetComponent<RenderTexturePainter>();
                    painter[1] = null;
                    checker[0] = brusher.GetComponent<PaintCompleteChecker>();
                    checker[1] = null;
                    ResetMakeup();
                    ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
                    {

                    });
                }
                break;
            case "mouth":
                painter[0] = mouthTop.GetComponent<RenderTexturePainter>();
                painter[1] = mouthBottom.GetComponent<RenderTexturePainter>();
                checker[0] = mouthTop.GetComponent<PaintCompleteChecker>();
                checker[1] = mouthBottom.GetComponent<PaintCompleteChecker>();
                ResetMakeup();
                // Upper and lower textures load separately into painter 0 and painter 1.
                ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex, "u"), () =>
                {

                });
                ChangePaintTexture(painter[1], GetMakeupPath(pSortName, pItemIndex, "d"), () =>
                {

                });
                break;
            case "pupil":
                ChangePupil(pItemIndex);
                break;
            case "hair":
                // Hair changes only when canDraw is set, unlike Reset.
                if (canDraw)
                {
                    ChangeHair(pItemIndex);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The painter parameter shadows the field and is captured by the callback. The texture
    /// therefore reaches the painter passed in, even if the arrays are rebound to another category
    /// before loading finishes. A null asset changes nothing.
    /// </summary>
    void ChangePaintTexture(RenderTexturePainter painter, string urlPath, System.Action cb = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.eTexture,
            ResManager.AssetPath.eStreamingAssets), (ResManager.Asset t) =>
        {
            if (t != null)
            {
                painter.sourceTexture = t.texture;
                curTexture = t.texture;
            }
        }, null);
    }

    /// <summary>
    /// ("blusher", 5) gives "game/Stage1/blusher_05.png".
    /// </summary>
    string GetMakeupPath(string pSortName, int pItemIndex)
    {
        string path = "game/Stage1/";
        string extension = pSortName + "_" + $"{pItemIndex.ToString("D2")}" + ".png";
        return path + extension;
    }

    /// <summary>
    /// ("mouth", 5, "u") gives "game/Stage1/mouth_u_05.png".
    /// </summary>
    string GetMakeupPath(string pSortName, int pItemIndex, string part)
    {
        string path = "game/Stage1/";
        string extension = pSortName + "_" + part + "_" + $"{pItemIndex.ToString("D2")}" + ".png";
        return path + extension;
    }

    /// <summary>
    /// Plays particles at the given node's origin and a sound; pupil and hair changes call it after
    /// swapping.
    /// </summary>
    void OnChangeEnd(Transform parentNode)
    {
        PlayOKParticles(parentNode, Vector3.zero);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("shiny.mp3"));
    }
    void ChangeBrow(int index)
    {
        string path = "game/Stage1/brow_";
        string extension = $"{index.ToString("D2")}" + ".png";
        path = path + extension;
        ChangeClothByMesh(path, armature, "brow", () =>
        {
        });
    }

    /// <summary>
    /// After the mesh swap, the callback finds the pupils slot to place the effect.
    /// </summary>
    void ChangePupil(int index)
    {
        string path = "game/Stage1/pupil_";
        string extension = $"{index.ToString("D2")}" + ".png";
        path = path + extension;
        ChangeClothByMesh(path, armature, "pupils", () =>
        {
            Transform t = armature.transform.Find("slots/pupils");
            OnChangeEnd(t);
        });
    }
    /// <summary>
    /// Tries styles 1 to 6 under three path patterns and skips any path that is missing, so nodes
    /// for higher styles are not hidden. The middle pattern covers styles nested under the
    /// hair1_front slot.
    /// </summary>
    void HideAllHair()
    {
        for (int i = 0; i < 6; ++i)
        {
            int index = i+1;
            Transform t = armature.transform.Find($"slots/hair{index}_front/hair{index}_front");
            if (t != null)
            {
                t.gameObject.SetActive(false);
            }

            t = armature.transform.Find($"slots/hair1_front/hair{index}_front");
            if (t != null)
            {
                t.gameObject.SetActive(false);
            }

            t = armature.transform.Find($"slots/hair{index}_front_back/hair{index}_front_back");
            if (t != null)
            {
                t.gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Checks the component types in this order and sets only the first one found. Objects with
    /// none of them, and all children, are left unchanged.
    /// </summary>
    private void SetSortOrder(Transform transform, int order)
    {
        if (transform.GetComponent<SpriteRenderer>() != null)
        {
            transform.GetComponent<SpriteRenderer>().sortingOrder = order;
        }
        else if (transform.GetComponent<SpriteFrame>() != null)
        {
            transform.GetComponent<SpriteFrame>().sortingOrder = order;
        }
        else if (transform.GetComponent<SpriteMesh>() != null)
        {
            transform.GetComponent<SpriteMesh>().sortingOrder = order;
        }
        else if (transform.GetComponent<RenderTexturePainter>() != null)
        {
            transform.GetComponent<RenderTexturePainter>().sortingOrder = order;
        }
    }

    /// <summary>
    /// Stores the style before hiding all hair, then shows whichever of the three node patterns
    /// exist for this index. Only the front nodes get the particle and sound effect.
    /// </summary>
    void ChangeHair(int index)
    {
        GameData.instance.hairStyle = index.ToString();
        HideAllHair();
        int order = 3;
        Transform t = null;
        t = armature.transform.Find($"slots/hair{index}_front/hair{index}_front");
        if (t != null)
        {
            t.gameObject.SetActive(true);
            SetSortOrder(t, order);
            OnChangeEnd(t.transform);
        }
 
        t = armature.transform.Find($"slots/hair1_front/hair{index}_front");
        if (t != null)
        {
            t.gameObject.SetActive(true);
            SetSortOrder(t, order);
            OnChangeEnd(t.transform);
        }

        t = armature.transform.Find($"slots/hair{index}_front_back/hair{index}_front_back");
        if (t != null)
        {
            t.gameObject.SetActive(true);
            SetSortOrder(t, order);
        }

        // The animation state name comes from the stored style, e.g. index 3 gives
        // "meangirl_lead_breath_hairstyle3". An empty stored value falls back to style "1".
        string idle = GameData.instance.hairStyle;
        if (idle.Length == 0)
        {
            idle = "1";
        }
        string hairStyleName = "meangirl_lead_breath_hairstyle" + idle;

        armature.GetComponent<Animator>().Play(hairStyleName);
    }
}
