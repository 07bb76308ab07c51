/*
 * Dresses a Bones2D armature character in makeup choices stored in GameData. In Start, after the
 * base Player setup, it copies the armature's sorting layer and schedules a callback. That
 * callback creates an eyeline sprite and two eyeshadow sprites under face slots, applies each
 * stored makeup entry, then moves the new sprites to the "Capture" layer. Makeup(sortName, index)
 * maps each category to a texture path under "game/Stage1/". It then either sets a DynamicAsset
 * url on the added sprites or swaps a slot's image through the inherited ChangeClothByMesh or
 * ChangeClothByFrame. The added sprites must exist before Makeup runs, because it writes to their
 * DynamicAsset components.
 */
using UnityEngine;
using System.Collections.Generic;
using Bones2D;
using UnityEngine.Events;

public class MakeupShow : Player
{
    public GameObject eyeshadowPrefab;
    private GameObject eyeshadow;

    public GameObject eyelinePrefab;
    private GameObject eyeline;

    public GameObject eyeshadowClosePrefab;
    private GameObject eyeshadowClose;

    /// <summary>
    /// Subtracted from the slot's local z to give each added sprite its local z, a 0.0001 step
    /// below the slot's own value.
    /// </summary>
    const float deltaZ = 0.0001f;

    /// <summary>
    /// Start overwrites this with the armature's layer, so the added sprites render in the same
    /// sorting layer as the character.
    /// </summary>
    private string sortingLayerName = "Default";

    protected override void Start()
    {
        base.Start();

        sortingLayerName = armature.gameObject.GetComponent<Armature>().sortingLayerName;

        // The order inside the callback matters: the Add methods create the objects that Makeup
        // and SetObjectsLayer then use, and would fail on if they were missing.
        ScheduleManager.Schedule (()=>{
            AddEyeline();
            AddEyeshadow();
            Makeup();

            SetObjectsLayer();
        },0.1f, false, 1);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Places the eyeline at a fixed small offset inside the eyelash_front slot, with sorting order
    /// 3.
    /// </summary>
    public void AddEyeline()
    {
        int order = 3;

        Transform slot = armature.transform.Find("slots/eyelash_front/eyelash_front");
        eyeline = Instantiate(eyelinePrefab);
        eyeline.SetActive(true);
        // Setting transform.parent keeps the world position, so the local position, scale and
        // rotation are set explicitly afterwards.
        eyeline.transform.parent = slot;
        eyeline.transform.localPosition = new Vector3(-0.011f, -0.031f, slot.transform.localPosition.z-deltaZ);
        eyeline.transform.localScale = Vector3.one;
        eyeline.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));

        SetSortOrder (eyeline.transform, order);
        eyeline.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;

    }

    public void AddEyeshadow()
    {
        int order = 3;

        Transform slot = armature.transform.Find("slots/eyelid/eyelid");
        eyeshadow = Instantiate(eyeshadowPrefab);
        eyeshadow.SetActive(true);
        // The open-eye shadow is parented to the eyelash_front slot, while the closed-eye copy
        // below goes under the eyelid slot.
        slot = armature.transform.Find("slots/eyelash_front/eyelash_front");
        eyeshadow.transform.parent = slot;
        eyeshadow.transform.localPosition = new Vector3(0, 0.04f, slot.transform.localPosition.z-deltaZ);
        eyeshadow.transform.localScale = Vector3.one;
        eyeshadow.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));


        SetSortOrder (eyeshadow.transform, order);
        eyeshadow.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;


        // Same offset, scale, rotation and sorting order as the open-eye shadow, but inside the
        // eyelid slot.
        eyeshadowClose = Instantiate(eyeshadowClosePrefab);
        eyeshadowClose.SetActive(true);
        slot = armature.transform.Find("slots/eyelid/eyelid");
        eyeshadowClose.transform.parent = slot;
        eyeshadowClose.transform.localPosition = new Vector3(0, 0.04f, slot.transform.localPosition.z-deltaZ);
        eyeshadowClose.transform.localScale = Vector3.one;
        eyeshadowClose.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));

        SetSortOrder (eyeshadowClose.transform, order);
        eyeshadowClose.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;


    }

    //设置上妆UI图层
    void SetObjectsLayer()
    {
        // Only the three added objects change layer; the armature's own parts keep theirs.
        int layer = LayerMask.NameToLayer ("Capture");
        eyeline.layer = layer;
        eyeshadow.layer = layer;
        eyeshadowClose.layer = layer;
    }

    //试装多个
    void Makeup()
    {
        // Each entry maps a category name to an item index, and each entry gets one Makeup call;
        // categories are handled independently, so entry order does not affect the result.
        Dictionary<string,int> dataMakeup = GameData.instance.GetMakeupData ();
        foreach (KeyValuePair<string,int> kvp in dataMakeup)
        {
            Makeup(kvp.Key, kvp.Value);
        }
    }

    //试装一个
    public void Makeup(string pSortName, int pItemIndex)
    {
        Debug.Log ("showDecoration: " + pSortName + pItemIndex);
        // eyeline and eyeshadow only change the url on the added sprites, while the other
        // categories replace images in armature slots. hair and any unknown name change nothing.
        switch (pSortName) {
        case "brow":
            ChangeBrow (pSortName, pItemIndex);
            break;
        case "eyeline":
            eyeline.GetComponent<DynamicAsset> ().url = GetMakeupPath (pSortName, pItemIndex);
            break;
        case "eyeshadow":
            ChangeEyeshadow (pSortName, pItemIndex);
            break;
        case "eyelash":
            ChangeEyelash (pSortName, pItemIndex);
            break;
        case "blusher":
            ChangeBlusher (pItemIndex);
            break;
        case "mouth":
            ChangeMouth (pItemIndex);
            break;
        case "pupil":
            ChangePupil (pItemIndex);
            break;
        case "hair":
            //试装的时候不需要改变头发
            break;
        }

    }

    /// <summary>
    /// For example, ("brow", 5) gives "game/Stage1/brow_05.png"; D2 pads to at least two digits, so
    /// 123 gives "brow_123.png".
    /// </summary>
    string GetMakeupPath(string pSortName, int pItemIndex)
    {
        string path = "game/Stage1/";
        string name = pSortName + "_" + string.Format("{0}",pItemIndex.ToString("D2")) + ".png";
        path += name;
        return path;
    }

    /// <summary>
    /// Puts a part tag between the category and the number; for example, ("mouth", 3, "u") gives
    /// "game/Stage1/mouth_u_03.png".
    /// </summary>
    string GetMakeupPath(string pSortName, int pItemIndex, string part)
    {
        string path = "game/Stage1/";
        string name = pSortName + "_" + part + "_" +string.Format("{0}",pItemIndex.ToString("D2")) + ".png";
        path += name;
        return path;
    }

    //修改眉毛
    void ChangeBrow(string pSortName, int pItemIndex){
        string url = GetMakeupPath (pSortName, pItemIndex);
        ChangeClothByMesh (url, armature, "brow", ()=>{
        });
        
    }

    //修改假睫毛
    void ChangeEyelash(string pSortName, int pItemIndex)
    {
        string url = GetMakeupPath (pSortName, pItemIndex);
        ChangeClothByFrame(url, armature, "eyelash_front", ()=>{
        });

    }

    //修改眼影
    void ChangeEyeshadow(string pSortName, int pItemIndex)
    {
        // Both the open and closed eyeshadow use the same texture, so they stay matched.
        string url = GetMakeupPath (pSortName, pItemIndex);
        eyeshadow.GetComponent<DynamicAsset>().url = url;
        eyeshadowClose.GetComponent<DynamicAsset>().url = url;
    }

    //修改瞳孔
    void ChangePupil(int index)
    {
        // The pupil path does not use the category name; index 7 gives "game/Stage1/pupil_07.png"
        // in the "pupils" slot.
        string url = "game/Stage1/pupil_";
        string name = string.Format("{0}",index.ToString("D2")) + ".png";
        url += name;

        ChangeClothByMesh(url, armature, "pupils", ()=>{
        });
    }

    //修改嘴部
    void ChangeMouth(int index)
    {
        // One index sets both lips; index 2 loads "mouth_d_02.png" into mouth_down and
        // "mouth_u_02.png" into mouth_up.
        string url = "game/Stage1/mouth_d_";
        string name = string.Format("{0}",index.ToString("D2")) + ".png";
        url += name;
        ChangeClothByMesh(url, armature, "mouth_down", ()=>{
        });

        url = "game/Stage1/mouth_u_";
        name = string.Format("{0}",index.ToString("D2")) + ".png";
        url += name;
        ChangeClothByMesh(url, armature, "mouth_up", ()=>{
        });
    }

    //修改腮红
    void ChangeBlusher(int index)
    {
        string url = "game/Stage1/blusher_";
        string name = string.Format("{0}",index.ToString("D2")) + ".png";
        url += name;
        ChangeClothByMesh(url, armature, "blusher", ()=>{
        });
    }

    /// <summary>
    /// Tries the renderer types in this order and sets the order only on the first one found. It
    /// looks only at the transform's own components, not its children, and a transform with none of
    /// them is left unchanged.
    /// </summary>
    void SetSortOrder(Transform transform, int order)
    {
        if (transform.GetComponent<SpriteRenderer>() != null) {
            transform.GetComponent<SpriteRenderer>().sortingOrder = order;
        } else if (transform.GetComponent<SpriteFrame>() != null) {
            transform.GetComponent<SpriteFrame>().sortingOrder = order;
        } else if (transform.GetComponent<SpriteMesh>() != null) {
            transform.GetComponent<SpriteMesh>().sortingOrder = order;
        } else if (transform.GetComponent<RenderTexturePainter>() != null) {
            transform.GetComponent<RenderTexturePainter>().sortingOrder = order;
        }
    }
}
