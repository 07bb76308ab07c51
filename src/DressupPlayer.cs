/*
 * Builds a dress-up character on top of the Player armature. At start it creates coat, hat,
 * wrist-strap and ring sprites from prefabs, attaches each to a named armature slot with a fixed
 * local offset, and gives each a blank image. Every piece is then put on the "Capture" layer, and
 * the saved choices from GameData are applied through Dress(string, int), which sends each part
 * type to a Change or Reset method. Body, pants and shoes are swapped through ChangeClothByMesh or
 * ChangeClothByFrame, while the attached pieces are swapped by setting their DynamicAsset url.
 * When the public dressing flag is set, each change also plays particles and a sound at the
 * changed piece.
 */
using UnityEngine;
using UnityEngine.Events;
using Bones2D;

//打扮场景的玩家角色
public class DressupPlayer : Player
{
    //服装
    public GameObject clothPrefab;
    /// <summary>
    /// Created from clothPrefab by AddCloth and parented to the body sprite. It stays null unless
    /// AddCloth runs, and Dress and SetObjectsLayer check for that.
    /// </summary>
    private GameObject cloth;
    //前臂服装
    public GameObject clothLeftForeArmPrefab;
    /// <summary>
    /// Coat piece on the left forearm; like the other three arm pieces, only AddCloth creates it.
    /// </summary>
    private GameObject clothLeftForeArm;
    public GameObject clothRightForeArmPrefab;
    private GameObject clothRightForeArm;
    //大臂服装
    public GameObject clothLeftArmPrefab;
    private GameObject clothLeftArm;
    public GameObject clothRightArmPrefab;
    private GameObject clothRightArm;
    //帽子
    public GameObject hatFrontPrefab;
    /// <summary>
    /// Hat on the face_front sprite. hatHalf is its copy on face_half, and ChangeHat updates both
    /// together.
    /// </summary>
    private GameObject hatFront;
    public GameObject hatHalfPrefab;
    private GameObject hatHalf;
    //手环
    public GameObject leftWSPrefab;
    /// <summary>
    /// One strap per forearm; ChangeWristStrap gives both straps the same image.
    /// </summary>
    private GameObject leftWS;
    public GameObject rightWSPrefab;
    private GameObject rightWS;
    //大戒指
    public GameObject frontRingPrefab;
    /// <summary>
    /// Both large rings come from the same frontRingPrefab and differ only by the sign of their x
    /// offset in AddRing.
    /// </summary>
    private GameObject frontLeftRing;
    private GameObject frontRightRing;
    //小戒指
    public GameObject halfRingPrefab;
    /// <summary>
    /// Small rings on face_half, both created from halfRingPrefab.
    /// </summary>
    private GameObject halfLeftRing;
    private GameObject halfRightRing;
    //站在时装秀时是否需要生成衣服
    public bool needAddCloth = false;
    //是否正在换装
    public bool dressing = false;
    //默认的z偏移
    const float deltaZ = 0.0001f;

    /// <summary>
    /// Start replaces this with the armature's own sorting layer, so every added piece sorts within
    /// the same layer as the character.
    /// </summary>
    private string sortingLayerName = "Default";
    /// <summary>
    /// Order matters here. base.Start runs before the armature's sorting layer is read. In the
    /// scheduled callback, the pieces are built before SetObjectsLayer and Dress, which use the
    /// hat, strap and ring fields without null checks.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        //获取layer名
        sortingLayerName = armature.gameObject.GetComponent<Armature>().sortingLayerName;

        //添加装饰
        ScheduleManager.Schedule(() =>
        {
            // Coat pieces exist only when needAddCloth is set; otherwise cloth and the four arm
            // pieces stay null, so SetObjectsLayer checks them and Dress skips a coat choice.
            if (needAddCloth)
            {
                AddCloth();
            }
            AddHat();
            AddWristStrap();
            AddRing();
            // Layer assignment comes after every Add call because it reads every piece field.
            // Dress comes last so the saved outfit replaces the blank images set by SetBlank.
            SetObjectsLayer();
            Dress();
        }, 0.1f, false, 1f);
    }
    void Update()
    {

    }

    /// <summary>
    /// Setting GameObject.layer changes only that object, not its children. Coat pieces are
    /// null-checked here, but the hat, strap and ring fields must already exist, so this must run
    /// after AddHat, AddWristStrap and AddRing.
    /// </summary>
    void SetObjectsLayer()
    {
        int layer = LayerMask.NameToLayer("Capture");
        if (cloth != null)
        {
            cloth.layer = layer;
        }
        if (clothLeftForeArm != null)
        {
            clothLeftForeArm.layer = layer;
        }
        if (clothRightForeArm != null)
        {
            clothRightForeArm.layer = layer;
        }
        if (clothLeftArm != null)
        {
            clothLeftArm.layer = layer;
        }
        if (clothRightArm != null)
        {
            clothRightArm.layer = layer;
        }

        hatFront.layer = layer;
        hatHalf.layer = layer;
        leftWS.layer = layer;
        rightWS.layer = layer;
        frontLeftRing.layer = layer;
        frontRightRing.layer = layer;
        halfLeftRing.layer = layer;
        halfRightRing.layer = layer;
    }

    //打扮
    void Dress()
    {
        // Each entry pairs a part type name (Key) with an item index (Value). Entries are applied
        // one Dress call each, in the collection's enumeration order.
        var dressupData = GameData.instance.GetDressupData();

        foreach (var dressup in dressupData)
        {
            Dress(dressup.Key, dressup.Value);
        }
    }

    //设置服装Z
    public void SetClothZ()
    {
        var body = armature.transform.Find("slots/body_1/body_1");
        var handL = armature.transform.Find("slots/forearm_l/forearm_l");
        var armL = armature.transform.Find("slots/arm_l/arm_l");
        // Example: with the arm_l slot at local z 0.05 and the body_1 slot at 0.02, z = 0.05 -
        // 0.0001 - 0.02 = 0.0299. That is the arm's depth measured from the body slot, shifted by
        // deltaZ.
        float z;
        //取最大，即最后绘制的z
        z = armL.parent.localPosition.z - deltaZ - body.parent.localPosition.z;

        // Only the body coat piece moves; the four arm pieces keep the z set in AddCloth. Nothing
        // happens if AddCloth has not run.
        if (cloth != null)
        {
            cloth.transform.SetLocalPosZ(z);
        }
    }

    //初始化图片为空图
    void SetBlank(GameObject go)
    {
        // Gives each piece a placeholder image until Dress or a Change method sets a real url. The
        // prefab must carry a DynamicAsset component, or this throws.
        go.GetComponent<DynamicAsset>().url = "game/blank.png";
    }

    //身体分为身体、左前臂、右前臂、左大臂、右大臂5部分
    public void AddCloth()
    {
        // Coat pieces use sorting order 3, the same as the wrist straps and one below the hats and
        // rings at 4.
        int sortOrder = 3;
        var body = armature.transform.Find("slots/body_1/body_1");
        //创建所有部位的服装
        cloth = GameObject.Instantiate(clothPrefab);
        //父节点设为身体
        cloth.transform.parent = body;
        // Each coat piece gets a fixed offset and rotation for its slot sprite. Scale is reset to
        // one, so the piece inherits its parent's scale.
        cloth.transform.localPosition = new Vector3(0f, -0.36f, -0.04f);
        cloth.transform.localScale = Vector3.one;
        cloth.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        cloth.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        cloth.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(cloth);

        var forearmL = armature.transform.Find("slots/forearm_l/forearm_l");
        //左前臂服装
        clothLeftForeArm = GameObject.Instantiate(clothLeftForeArmPrefab);
        //由前臂中心位置确定其位置
        clothLeftForeArm.transform.parent = forearmL;
        // Depth is the forearm sprite's local z minus deltaZ, plus the body coat's local z of
        // -0.04. For example, a forearm z of 0 gives 0 - 0.0001 - 0.04 = -0.0401.
        clothLeftForeArm.transform.localPosition = new Vector3(0.18f, 0.22f, forearmL.transform.localPosition.z - deltaZ + cloth.transform.localPosition.z);
        clothLeftForeArm.transform.localScale = Vector3.one;
        clothLeftForeArm.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -21.198f));
        clothLeftForeArm.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        clothLeftForeArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothLeftForeArm);

        var forearmR = armature.transform.Find("slots/forearm_r/forearm_r");
        //右前臂服装
        clothRightForeArm = GameObject.Instantiate(clothRightForeArmPrefab);
        //由前臂中心位置确定其位置
        clothRightForeArm.transform.parent = forearmR;
        // The right forearm, left arm and right arm pieces all take their depth from the left
        // forearm sprite's local z minus deltaZ, without adding the body coat's -0.04.
        clothRightForeArm.transform.localPosition = new Vector3(0.18f, -0.23f, forearmL.transform.localPosition.z - deltaZ);
        clothRightForeArm.transform.localScale = Vector3.one;
        clothRightForeArm.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -161.2f));
        clothRightForeArm.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        clothRightForeArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothRightForeArm);

        var armL = armature.transform.Find("slots/arm_l/arm_l");
        //左大臂服装
        clothLeftArm = GameObject.Instantiate(clothLeftArmPrefab);
        clothLeftArm.transform.parent = armL;
        clothLeftArm.transform.localPosition = new Vector3(0f, 0f, forearmL.transform.localPosition.z - deltaZ);
        clothLeftArm.transform.localScale = Vector3.one;
        clothLeftArm.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 60.734f));
        clothLeftArm.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        clothLeftArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothLeftArm);

        var armR = armature.transform.Find("slots/arm_r/arm_r");
        //右大臂服装
        clothRightArm = GameObject.Instantiate(clothRightArmPrefab);
        clothRightArm.transform.parent = armR;
        clothRightArm.transform.localPosition = new Vector3(0.02f, 0.09f, forearmL.transform.localPosition.z - deltaZ);
        clothRightArm.transform.localScale = Vector3.one;
        clothRightArm.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -33.669f));
        clothRightArm.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        clothRightArm.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(clothRightArm);
    }

    //加载饰品，帽子
    public void AddHat()
    {
        // Hats and rings use sorting order 4, above the coat pieces and straps at 3, so they draw
        // over them within the same sorting layer.
        int sortOrder = 4;
        //帽子分为face_front，face_half（需要绘制在各种表情上）
        var faceFront = armature.transform.Find("slots/face_front/face_front");
        hatFront = GameObject.Instantiate(hatFrontPrefab);
        hatFront.transform.parent = faceFront;
        hatFront.transform.localPosition = new Vector3(0f, 1.64f, faceFront.transform.localPosition.z - deltaZ);
        hatFront.transform.localScale = Vector3.one;
        hatFront.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        hatFront.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        hatFront.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(hatFront);

        // face_half is found under slots/face_front, the same slot as face_front, so both hat
        // copies move with that slot.
        var faceHalf = armature.transform.Find("slots/face_front/face_half");
        hatHalf = GameObject.Instantiate(hatHalfPrefab);
        hatHalf.transform.parent = faceHalf;
        hatHalf.transform.localPosition = new Vector3(0f, 1.64f, faceHalf.transform.localPosition.z - deltaZ);
        hatHalf.transform.localScale = Vector3.one;
        hatHalf.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        hatHalf.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        hatHalf.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(hatHalf);
    }

    //加载饰品，手环，绘制在前臂上
    public void AddWristStrap()
    {
        int sortOrder = 3;
        var forearmL = armature.transform.Find("slots/forearm_l/forearm_l");
        leftWS = GameObject.Instantiate(leftWSPrefab);
        leftWS.transform.parent = forearmL;
        // Straps and rings step only deltaZ / 2 (0.00005) from their slot sprite's z, which is
        // half the step the hats take on the same face sprites.
        leftWS.transform.localPosition = new Vector3(-0.35f, -0.35f, forearmL.transform.localPosition.z - deltaZ / 2);
        leftWS.transform.localScale = Vector3.one;
        leftWS.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -57.969f));
        leftWS.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        leftWS.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(leftWS);

        var forearmR = armature.transform.Find("slots/forearm_r/forearm_r");
        rightWS = GameObject.Instantiate(rightWSPrefab);
        rightWS.transform.parent = forearmR;
        rightWS.transform.localPosition = new Vector3(-0.32f, 0.52f, forearmR.transform.localPosition.z - deltaZ / 2);
        rightWS.transform.localScale = Vector3.one;
        rightWS.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 19.076f));
        rightWS.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        rightWS.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(rightWS);
    }

    //加载饰品，戒指
    public void AddRing()
    {
        int sortOrder = 4;
        var faceFront = armature.transform.Find("slots/face_front/face_front");
        //大戒指
        frontLeftRing = GameObject.Instantiate(frontRingPrefab);
        frontLeftRing.transform.parent = faceFront;
        // The two large rings mirror each other in x (1.18 and -1.18). The small rings on
        // face_half use 1.15 and -1.023 instead.
        frontLeftRing.transform.localPosition = new Vector3(1.18f, -1.12f, faceFront.transform.localPosition.z - deltaZ / 2);
        frontLeftRing.transform.localScale = Vector3.one;
        frontLeftRing.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        frontLeftRing.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        frontLeftRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(frontLeftRing);

        //大戒指
        frontRightRing = GameObject.Instantiate(frontRingPrefab);
        frontRightRing.transform.parent = faceFront;
        frontRightRing.transform.localPosition = new Vector3(-1.18f, -1.12f, faceFront.transform.localPosition.z - deltaZ / 2);
        frontRightRing.transform.localScale = Vector3.one;
        frontRightRing.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        frontRightRing.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        frontRightRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(frontRightRing);

        var faceHalf = armature.transform.Find("slots/face_front/face_half");
        //小戒指
        halfLeftRing = GameObject.Instantiate(halfRingPrefab);
        halfLeftRing.transform.parent = faceHalf;
        halfLeftRing.transform.localPosition = new Vector3(1.15f, -0.98f, faceHalf.transform.localPosition.z - deltaZ / 2);
        halfLeftRing.transform.localScale = Vector3.one;
        halfLeftRing.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        halfLeftRing.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        halfLeftRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(halfLeftRing);

        //小戒指
        halfRightRing = GameObject.Instantiate(halfRingPrefab);
        halfRightRing.transform.parent = faceHalf;
        halfRightRing.transform.localPosition = new Vector3(-1.023f, -0.89f, faceHalf.transform.localPosition.z - deltaZ / 2);
        halfRightRing.transform.localScale = Vector3.one;
        halfRightRing.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        halfRightRing.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
        halfRightRing.GetComponent<SpriteRenderer>().sortingLayerName = sortingLayerName;
        SetBlank(halfRightRing);

    }

    //根据传入的部位（如手饰，身体，裤子）及第几个图片进行更换
    public void Dress(string pSortName, int pItemIndex)
    {
        // A part name that matches no case changes nothing. Index 0 means reset for every part
        // except coat, where the index goes straight to ChangeCoat.
        Debug.Log("showDecoration: " + pSortName + pItemIndex);
        switch (pSortName)
        {
            case StaticDBManager.WEAR_PARTS_TYPE.body:
                if (pItemIndex != 0)
                {
                    ChangeBody(pItemIndex);
                }
                else
                {
                    ResetBody();
                }
                break;
            case StaticDBManager.WEAR_PARTS_TYPE.deco:
                if (pItemIndex != 0)
                {
                    // Only one kind of decoration shows at a time: all three kinds are reset
                    // first, then only the chosen kind gets the new image. So picking a ring
                    // removes a hat that was on.
                    ResetDeco();
                    ChangeDeco(pItemIndex);
                }
                else
                {
                    ResetDeco();
                }
                break;
            case StaticDBManager.WEAR_PARTS_TYPE.pants:
                if (pItemIndex != 0)
                {
                    ChangePants(pItemIndex);
                }
                else
                {
                    ResetPants();
                }
                break;
            case StaticDBManager.WEAR_PARTS_TYPE.coat:
                // Coat has no reset branch, so index 0 loads the coat images numbered 00. When
                // needAddCloth was false, the coat pieces are null and the coat choice is skipped.
                if (cloth != null) ChangeCoat(pItemIndex);
                break;
            case StaticDBManager.WEAR_PARTS_TYPE.shoes:
                if (pItemIndex != 0)
                {
                    ChangeShoes(pItemIndex);
                }
                else
                {
                    ResetShoes();
                }
                break;
        }
    }
    //重置肤色
    void ResetBody()
    {
        // Reset loads item 12 through ChangeBody, with the same completion callback as a normal
        // change.
        ChangeBody(12);
    }

    /// <summary>
    /// Nothing happens unless the public dressing flag is set. This keeps the saved choices applied
    /// at start silent while dressing is false.
    /// </summary>
    void OnChangeEnd(Transform parentNode)
    {
        if (dressing)
        {
            PlayOKParticles(parentNode, Vector3.zero);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("shiny.mp3", true), 1f, 0f, true);
        }
    }
    //肤色
    void ChangeBody(int index)
    {
        // Example: index 5 gives COLORED_DECOR_PATH + the body type name + "_05.png". D2 pads to
        // two digits, and an index of 100 or more gives three.
        var path = GamePath.COLORED_DECOR_PATH + StaticDBManager.WEAR_PARTS_TYPE.body + "_" + string.Format("{0}", index.ToString("D2")) + ".png";
        // The skin goes to the body_1 slot, but the callback plays the feedback at the slot
        // container slots/body_1.
        ChangeClothByMesh(path, armature, "body_1", () =>
        {
            var container = armature.transform.Find("slots/body_1");
            OnChangeEnd(container);
        });
    }

    //时装秀装饰物重置
    void ResetDeco()
    {
        // Index 0 sets every decoration piece to its d0 image and plays no feedback, because each
        // Change method plays it only for a positive index.
        ChangeWristStrap(0);
        ChangeHat(0);
        ChangeRing(0);
    }

    //时装秀装饰物更换
    void ChangeDeco(int index)
    {
        var path = GamePath.COLORED_DECOR_PATH + StaticDBManager.WEAR_PARTS_TYPE.deco;
        // Items follow a repeating strap, ring, hat pattern from 1 to 12. Remainder 1 modulo 3 is
        // a strap, remainder 2 a ring, and a multiple of 3 a hat. Any other index matches no case
        // and leaves the decorations as ResetDeco left them.
        switch (index)
        {
            case 1:
            case 4:
            case 7:
            case 10:
                //手饰
                ChangeWristStrap(index);
                break;
            case 3:
            case 6:
            case 9:
            case 12:
                //帽子
                ChangeHat(index);
                break;
            case 2:
            case 5:
            case 8:
            case 11:
                //戒指
                ChangeRing(index);
                break;
        }
    }

    //更换帽子
    void ChangeHat(int index)
    {
        // Example: index 3 sets the front hat to d3.png and the half hat to d3.2.png, both under
        // COLORED_DECOR_PATH. D1 adds no padding, so 12 gives d12.png.
        var path = GamePath.COLORED_DECOR_PATH;
        //大图片
        hatFront.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".png";
        //小图片
        hatHalf.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".2.png";
        if (index > 0)
        {
            OnChangeEnd(hatFront.transform);
        }
    }

    //更换手环
    void ChangeWristStrap(int index)
    {
        var path = GamePath.COLORED_DECOR_PATH;
        //左手手环
        leftWS.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".png";
        //右手手环
        rightWS.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".png";
        if (index > 0)
        {
            // Feedback plays once, at the right strap, rather than once per strap.
            OnChangeEnd(rightWS.transform);
        }
    }
    //更换戒指
    void ChangeRing(int index)
    {
        var path = GamePath.COLORED_DECOR_PATH;
        // All four rings, large and small, load the same dN.png file.
        frontLeftRing.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".png";
        frontRightRing.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".png";
        halfLeftRing.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".png";
        halfRightRing.GetComponent<DynamicAsset>().url = path + "d" + string.Format("{0}", index.ToString("D1")) + ".png";
        if (index > 0)
        {
            OnChangeEnd(frontLeftRing.transform);
        }
    }

    //重置裤子
    void ResetPants()
    {
        // Reset loads item 12 into every leg, hip and lace slot.
        ChangePants(12);
    }

    //更换裤子
    void ChangePants(int index)
    {
        var path = GamePath.COLORED_DECOR_PATH;
        // Example: index 7 loads foreleg_l_07, foreleg_r_07, leg_l_07, leg_r_07 and hip_07, then
        // lace_l_1_07 through lace_r_3_07. That is eleven ChangeClothByFrame calls in all.
        var pantsname = "foreleg_l_" + string.Format("{0}", index.ToString("D2")) + ".png";
        var name = path + pantsname;
        Debug.Log("path: " + name);
        // Only this first call, on foreleg_l, carries feedback, so one pants change plays the
        // sparkle once at slots/foreleg_l. The other calls pass empty callbacks.
        ChangeClothByFrame(name, armature, "foreleg_l", () =>
        {
            var container = armature.transform.Find("slots/foreleg_l");
            OnChangeEnd(container);
        });
        pantsname = "foreleg_r_" + string.Format("{0}", index.ToString("D2")) + ".png";
        name = path + pantsname;
        Debug.Log("path: " + name);
        ChangeClothByFrame(name, armature, "foreleg_r", () =>
        {
        });
        pantsname = "leg_l_" + string.Format("{0}", index.ToString("D2")) + ".png";
        name = path + pantsname;
        Debug.Log("path: " + name);
        ChangeClothByFrame(name, armature, "leg_l", () =>
        {
        });
        pantsname = "leg_r_" + string.Format("{0}", index.ToString("D2")) + ".png";
        name = path + pantsname;
        Debug.Log("path: " + name);
        ChangeClothByFrame(name, armature, "leg_r", () =>
        {
        });
        pantsname = "hip_" + string.Format("{0}", index.ToString("D2")) + ".png";
        name = path + pantsname;
        Debug.Log("path: " + name);
        ChangeClothByFrame(name, armature, "hip", () =>
        {
        });
        //配饰
        for (int i = 0; i < 3; i++)
        {
            // Lace slots are numbered from 1, so j = i + 1 covers lace_l_1 to lace_l_3 and the
            // matching right-side slots.
            var j = i + 1;
            pantsname = "lace_l_" + j + "_" + string.Format("{0}", index.ToString("D2")) + ".png";
            name = path + pantsname;
            Debug.Log("path: " + name);
            ChangeClothByFrame(name, armature, "lace_l_" + j, () =>
            {
            });
            pantsname = "lace_r_" + j + "_" + string.Format("{0}", index.ToString("D2")) + ".png";
            name = path + pantsname;
            Debug.Log("path: " + name);
            ChangeClothByFrame(name, armature, "lace_r_" + j, () =>
            {
            });
        }
    }

    //重置鞋子
    void ResetShoes()
    {
        // Reset loads item 12 into all six shoe slots.
        ChangeShoes(12);
    }
    //更换鞋子
    void ChangeShoes(int index)
    {
        for (int i = 0; i < 3; i++)
        {
            var j = i + 1;
            var path = GamePath.COLORED_DECOR_PATH + StaticDBManager.WEAR_PARTS_TYPE.shoes + "_" + j + "_";
            var shoesname = string.Format("{0}", index.ToString("D2")) + ".png";
            //取左右两只鞋的颜色
            path += shoesname;
            // File number j maps to slot number k with 2 and 3 swapped. Example: index 4 with j =
            // 2 loads the shoes type name + "_2_04.png" into shoes_l_3 and the shoes type name +
            // "_2_r_04.png" into shoes_r_3.
            int k = j;
            if (j == 2)
            {
                k = 3;
            }
            else if (j == 3)
            {
                k = 2;
            }
            // Only the first pass's left shoe runs the feedback, so one change fires the sparkle
            // once, placed at slot shoes_l_1.
            ChangeClothByFrame(path, armature, "shoes_l_" + k, () =>
            {
                if (j > 1) return;
                var container = armature.transform.Find("slots/shoes_l_1");
                OnChangeEnd(container);
            });
            path = GamePath.COLORED_DECOR_PATH + StaticDBManager.WEAR_PARTS_TYPE.shoes + "_" + j + "_r_";
            shoesname = string.Format("{0}", index.ToString("D2")) + ".png";
            //取左右两只鞋的颜色
            path += shoesname;
            ChangeClothByFrame(path, armature, "shoes_r_" + k, () =>
            {
            });
        }
    }
    //更换外套
    void ChangeCoat(int index)
    {
        var path = GamePath.COLORED_DECOR_PATH;
        // Example: index 3 builds the coat type name + "_body_03", then _forearm_l_03,
        // _forearm_r_03, _arm_r_03 and _arm_l_03, each with .png, one file per coat piece.
        var coatname = StaticDBManager.WEAR_PARTS_TYPE.coat + "_body_" + string.Format("{0}", index.ToString("D2"));
        //挂载图片的gameobject需要对应的component
        cloth.GetComponent<DynamicAsset>().url = path + coatname + ".png";

        coatname = StaticDBManager.WEAR_PARTS_TYPE.coat + "_forearm_l_" + string.Format("{0}", index.ToString("D2"));
        clothLeftForeArm.GetComponent<DynamicAsset>().url = path + coatname + ".png";

        coatname = StaticDBManager.WEAR_PARTS_TYPE.coat + "_forearm_r_" + string.Format("{0}", index.ToString("D2"));
        clothRightForeArm.GetComponent<DynamicAsset>().url = path + coatname + ".png";

        coatname = StaticDBManager.WEAR_PARTS_TYPE.coat + "_arm_r_" + string.Format("{0}", index.ToString("D2"));
        clothRightArm.GetComponent<DynamicAsset>().url = path + coatname + ".png";

        coatname = StaticDBManager.WEAR_PARTS_TYPE.coat + "_arm_l_" + string.Format("{0}", index.ToString("D2"));
        clothLeftArm.GetComponent<DynamicAsset>().url = path + coatname + ".png";
        // Dress calls this only when cloth exists. AddCloth creates the four arm pieces together
        // with cloth, so they are non-null here as well.
        OnChangeEnd(cloth.transform);
    }
}
