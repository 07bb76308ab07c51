/*
 * Tests of the dress-up character, DressupPlayer: dressing from the choices saved in GameData when
 * it starts, and Dress changing one part at a time. Each test resets the saved choices, builds a
 * bare armature and a player with MakePlayer, and runs the host 0.2 s past start-up. It then reads
 * texture names back through Shown, for a slot's own renderer, and Pieces, for the piece clones
 * under a slot. needAddCloth decides whether those clones are added at all. The tests with
 * dressing on are the ones that expect a sparkle for each change.
 */
using System.Collections.Generic;
using Bones2D;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The dress-up character (DressupPlayer): dressing from the saved choices, and Dress changing one part.</summary>
public class DressupTests : GameTest
{
    /// <summary>
    /// Each name becomes a slot under "slots" with a child of the same name holding its
    /// SpriteRenderer, so paths read "body_1/body_1".
    /// </summary>
    static readonly string[] SlotNames = { "body_1", "forearm_l", "forearm_r", "arm_l", "arm_r", "face_front",
        "shoes_l_1", "shoes_l_2", "shoes_l_3", "shoes_r_1", "shoes_r_2", "shoes_r_3", "foreleg_l", "lace_r_3" };
    /// <summary>
    /// The "slots" transform of the last MakePlayer; Shown, Pieces and AllPieces search under it,
    /// so they only work after MakePlayer.
    /// </summary>
    Transform slots;

    public DressupTests()
    {
        // GameData keeps the choices for the whole process, so without this a choice saved by one
        // test would dress the next test's character.
        GameData.instance.ResetDressup();
    }

    [Fact]
    public void StartAddsThePiecesOnCaptureAndDressesTheSavedChoicesSilently()
    {
        GameData.instance.SetDressup("body", 2);
        GameData.instance.SetDressup("deco", 3);
        // Pieces on, dressing off: the start is expected to dress from the saved choices without a
        // sparkle or a sound.
        MakePlayer(true, false);
        Host.Run(0.2f);

        Assert.Equal("body_02", Shown("body_1"));
        Assert.Equal(new[] { "blank" }, Pieces("body_1/body_1"));
        Assert.Equal(new[] { "blank", "d0" }, Pieces("forearm_l/forearm_l"));
        Assert.Equal(new[] { "blank", "d0" }, Pieces("forearm_r/forearm_r"));
        Assert.Equal(new[] { "blank" }, Pieces("arm_l/arm_l"));
        Assert.Equal(new[] { "blank" }, Pieces("arm_r/arm_r"));
        // With deco 3 saved, face_front's first piece shows d3 and the two after it d0, while
        // face_half's first shows d3.2.
        Assert.Equal(new[] { "d3", "d0", "d0" }, Pieces("face_front/face_front"));
        Assert.Equal(new[] { "d3.2", "d0", "d0" }, Pieces("face_front/face_half"));
        foreach (Transform piece in AllPieces())
        {
            Assert.Equal(LayerMask.NameToLayer("Capture"), piece.gameObject.layer);
            Assert.Equal("Game", piece.GetComponent<SpriteRenderer>().sortingLayerName);
        }
        // the four rings sit half a deltaZ in front of their slot, as the straps do
        foreach (string face in new[] { "face_front/face_front", "face_front/face_half" })
            for (int i = 1; i <= 2; i++)
                Assert.Equal(-0.00005, slots.Find(face).GetChild(i).localPosition.z, 6);
        Assert.Null(Object.FindObjectOfType<Particle2DSystem>());
        Assert.False(Playing("shiny"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void DressChangesOnePartWithASparkleAndIndexZeroResetsIt()
    {
        DressupPlayer player = MakePlayer(true, true);
        Host.Run(0.2f);

        player.Dress("body", 2);
        // Kept so that after body 0 below the test can check that the replaced texture was
        // destroyed.
        Texture2D body2 = slots.Find("body_1/body_1").GetComponent<SpriteRenderer>().sprite.texture;
        Assert.Equal("body_02", body2.name);
        Assert.Equal(slots.Find("body_1"), Object.FindObjectOfType<Particle2DSystem>().transform.parent);
        Assert.True(Playing("shiny"));

        player.Dress("deco", 1);
        // Trace of deco: 1 gives forearm_l d1 and all of face_front d0; 3 leaves forearm_r at d0
        // and face_half at d3.2; 2 gives face_half d0.2, d2, d2.
        Assert.Equal(new[] { "blank", "d1" }, Pieces("forearm_l/forearm_l"));
        Assert.Equal(new[] { "d0", "d0", "d0" }, Pieces("face_front/face_front"));
        player.Dress("deco", 3);
        Assert.Equal(new[] { "blank", "d0" }, Pieces("forearm_r/forearm_r"));
        Assert.Equal(new[] { "d3.2", "d0", "d0" }, Pieces("face_front/face_half"));
        player.Dress("deco", 2);
        Assert.Equal(new[] { "d0.2", "d2", "d2" }, Pieces("face_front/face_half"));
        player.Dress("pants", 2);
        Assert.Equal("foreleg_l_02", Shown("foreleg_l"));
        // Index 0 resets to image 12 here (lace_r_3_12), as for body (body_12) and shoes; the
        // coat's reset below shows 00 instead.
        player.Dress("pants", 0);
        Assert.Equal("lace_r_3_12", Shown("lace_r_3"));

        player.Dress("coat", 3);
        // A coat replaces the "blank" first piece of each body and arm slot with that slot's coat
        // image; the forearms' second piece stays d0.
        Assert.Equal(new[] { "coat_body_03" }, Pieces("body_1/body_1"));
        Assert.Equal(new[] { "coat_forearm_l_03", "d0" }, Pieces("forearm_l/forearm_l"));
        Assert.Equal(new[] { "coat_forearm_r_03", "d0" }, Pieces("forearm_r/forearm_r"));
        Assert.Equal(new[] { "coat_arm_l_03" }, Pieces("arm_l/arm_l"));
        Assert.Equal(new[] { "coat_arm_r_03" }, Pieces("arm_r/arm_r"));
        player.Dress("coat", 0);
        Assert.Equal(new[] { "coat_arm_r_00" }, Pieces("arm_r/arm_r"));

        player.Dress("body", 0);
        // One frame so the destroy takes effect; body2 == null uses Unity's equality, which treats
        // a destroyed object as null.
        Host.Step();
        Assert.Equal("body_12", Shown("body_1"));
        Assert.True(body2 == null);
        // Each of the nine Dress calls left one sparkle: body 2, deco 1, 3 and 2, pants 2 and 0,
        // coat 3 and 0, body 0.
        Assert.Equal(9, Object.FindObjectsOfType<Particle2DSystem>().Length);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ACoatChoiceIsSkippedOnACharacterWithoutCoatPieces()
    {
        GameData.instance.SetDressup("coat", 2);
        GameData.instance.SetDressup("body", 2);
        // Without pieces the saved coat 2 has nothing to go on, yet body 2 still dresses and
        // Dress("coat", 1) must log no error.
        DressupPlayer player = MakePlayer(false, false);
        Host.Run(0.2f);
        player.Dress("coat", 1);

        Assert.Equal("body_02", Shown("body_1"));
        Assert.Empty(Pieces("body_1/body_1"));
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void AShoeChangePutsEachImageInItsSlotWithOneSparkle()
    {
        DressupPlayer player = MakePlayer(true, true);
        Host.Run(0.2f);
        player.Dress("shoes", 2);

        // With shoes 2 the left slots 1, 2, 3 show images 1, 3, 2 in that order; the right ones do
        // the same with an _r_ infix.
        Assert.Equal(new[] { "shoes_1_02", "shoes_3_02", "shoes_2_02" }, new[] { Shown("shoes_l_1"), Shown("shoes_l_2"), Shown("shoes_l_3") });
        Assert.Equal(new[] { "shoes_1_r_02", "shoes_3_r_02", "shoes_2_r_02" }, new[] { Shown("shoes_r_1"), Shown("shoes_r_2"), Shown("shoes_r_3") });
        // Six slots change, but only one sparkle is made, under shoes_l_1.
        Particle2DSystem sparkle = Assert.Single(Object.FindObjectsOfType<Particle2DSystem>());
        Assert.Equal(slots.Find("shoes_l_1"), sparkle.transform.parent);
        player.Dress("shoes", 0);
        Assert.Equal(new[] { "shoes_1_12", "shoes_3_r_12" }, new[] { Shown("shoes_l_1"), Shown("shoes_r_2") });
    }

    /// <summary>The DressUp scene's character: an armature with the slots the code finds ("slots/X/X"
    /// holding the slot's renderer), and one piece prefab (a sprite with a DynamicAsset) handed in for every
    /// cloth, hat, strap and ring field, as the scene's inspector would.</summary>
    DressupPlayer MakePlayer(bool needAddCloth, bool dressing)
    {
        Armature armature = new GameObject("armature").AddComponent<Armature>();
        armature.sortingLayerName = "Game";
        slots = new GameObject("slots").transform;
        slots.SetParent(armature.transform);
        foreach (string name in SlotNames)
        {
            Transform slot = new GameObject(name).transform;
            slot.SetParent(slots);
            new GameObject(name).AddComponent<SpriteRenderer>().transform.SetParent(slot);
        }
        // face_half has no renderer of its own; only pieces go under it.
        new GameObject("face_half").transform.SetParent(slots.Find("face_front"));
        // One object serves as every prefab; Instantiate names its clones "piece(Clone)", which is
        // how Pieces and AllPieces tell them from slot children.
        GameObject piece = new GameObject("piece");
        piece.AddComponent<SpriteRenderer>();
        piece.AddComponent<DynamicAsset>();

        DressupPlayer player = new GameObject("player").AddComponent<DressupPlayer>();
        player.armature = armature;
        player.needAddCloth = needAddCloth;
        player.dressing = dressing;
        player.clothPrefab = player.clothLeftForeArmPrefab = player.clothRightForeArmPrefab = piece;
        player.clothLeftArmPrefab = player.clothRightArmPrefab = player.hatFrontPrefab = player.hatHalfPrefab = piece;
        player.leftWSPrefab = player.rightWSPrefab = player.frontRingPrefab = player.halfRingPrefab = piece;
        Host.Step();
        return player;
    }

    /// <summary>The image the slot's own renderer shows.</summary>
    string Shown(string slot)
    {
        Sprite s = slots.Find(slot + "/" + slot).GetComponent<SpriteRenderer>().sprite;
        // Null when the renderer has no sprite; otherwise the name of the sprite's texture.
        return s == null ? null : s.texture.name;
    }

    /// <summary>The images of the pieces added under a slot's object, in the order added.</summary>
    string[] Pieces(string path)
    {
        List<string> shown = new List<string>();
        foreach (Transform t in slots.Find(path))
            if (t.name == "piece(Clone)") shown.Add(t.GetComponent<SpriteRenderer>().sprite.texture.name);
        return shown.ToArray();
    }

    IEnumerable<Transform> AllPieces()
    {
        // Unlike Pieces, this searches the whole hierarchy, so nested pieces such as those under
        // face_half are included.
        foreach (SpriteRenderer r in slots.GetComponentsInChildren<SpriteRenderer>())
            if (r.name == "piece(Clone)") yield return r.transform;
    }

}
