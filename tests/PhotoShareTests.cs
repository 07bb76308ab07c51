using System;
using System.IO;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>Photo and share: the capture, the share dialog and GameData's photo and data slots.</summary>
public class PhotoShareTests : GameTest
{
    public PhotoShareTests()
    {
        Host.SetScreenSize(1000, 1000); // 100 pixels a unit with the main camera
        MakeMainCamera();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    // The scene's photo preview: ShareUI, its four buttons and the "bg/photo" image, hidden.
    static GameObject ShareDialog()
    {
        GameObject dialog = new GameObject("PhotoPreView");
        dialog.SetActive(false);
        foreach (string b in new[] { "BtnFaceBook", "BtnSave", "BtnTwitter", "BtnEmail" })
            new GameObject(b, typeof(Button)).transform.SetParent(dialog.transform);
        GameObject bg = new GameObject("bg");
        bg.transform.SetParent(dialog.transform);
        Image photo = new GameObject("photo").AddComponent<Image>();
        photo.transform.SetParent(bg.transform);
        photo.sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.one * 0.5f);
        dialog.AddComponent<Animator>();
        dialog.AddComponent<ShareUI>();
        return dialog;
    }

    static void Click(GameObject dialog, string button)
    {
        dialog.transform.Find(button).GetComponent<Button>().OnPointerClick(new PointerEventData(null));
    }

    [Fact]
    public void TakingAPhotoShowsTheRectSavesItAsPngAndOpensTheShareDialog()
    {
        Camera captureCamera = new GameObject("CaptureCamera").AddComponent<Camera>();
        new GameObject("LeftBottom").transform.position = new Vector3(-2, -1.5f, 0);
        new GameObject("RightTop").transform.position = new Vector3(2, 1.5f, 0);
        GameObject holder = new GameObject("Trainning");
        holder.SetActive(false);
        Trainning scene = holder.AddComponent<Trainning>();
        scene.capturer = new GameObject("Capturer").AddComponent<Capturer>();
        scene.capturer.captureCamera = captureCamera;
        scene.photoPreView = ShareDialog();

        scene.OnBtnTakePhoto();
        Host.Run(1f);

        Assert.Equal(1, captureCamera.renderCount);
        Texture2D shown = scene.photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite.texture;
        Assert.Equal(new Vector2(400, 300), new Vector2(shown.width, shown.height));
        string path = GameData.instance.getPhotoSaveToSharePath();
        Assert.EndsWith("/toShare.png", path);
        Assert.Equal(path, scene.photoPreView.GetComponent<ShareUI>().shareImgPath);
        byte[] file = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, file[..4]);
        Texture2D read = new Texture2D(1, 1);
        Assert.True(read.LoadImage(file));
        Assert.Equal(new Vector2(400, 300), new Vector2(read.width, read.height));
        Assert.True(scene.photoPreView.activeSelf);
        Assert.Equal(1f, scene.photoPreView.transform.localScale.x, 3);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void ShareDialogSavesWithOneToastSharesThePathAndClosesHidden()
    {
        GameObject dialog = ShareDialog();
        UIManager.instance.ShowDialog(dialog);
        ShareUI share = dialog.GetComponent<ShareUI>();
        share.shareImgPath = "/photos/toShare.png";
        Host.Run(1f);
        PluginManager sdk = PluginManager.Instance;

        sdk.permissionGranted = true;
        Click(dialog, "BtnSave");
        Assert.Single(sdk.internalSDk.toasts);

        // The social buttons start hidden; their listeners hand the path to the share plug-in.
        Assert.False(dialog.transform.Find("BtnFaceBook").gameObject.activeSelf);
        foreach (string b in new[] { "BtnFaceBook", "BtnTwitter", "BtnEmail" })
            dialog.transform.Find(b).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(3, sdk.sharePlugin.shares.Count);
        Assert.All(sdk.sharePlugin.shares, s => Assert.EndsWith("|/photos/toShare.png", s));

        share.OnClose();
        Host.Run(0.45f);
        Assert.InRange(dialog.transform.localScale.x, 0.01f, 0.99f);
        Assert.True(dialog.activeSelf);
        Host.Run(0.7f);
        Assert.False(dialog.activeSelf);
        Assert.True(GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled);
        Assert.Empty(Debug.errors);
    }

    [Fact]
    public void HideDialogShrinksTheDialogThenHidesItAndShowsTheNext()
    {
        GameObject first = new GameObject("LevelSelect"), next = new GameObject("HowToPlay");
        next.SetActive(false);
        UIManager.instance.HideDialog(first, next);
        Host.Run(0.25f);
        Assert.InRange(first.transform.localScale.x, 0.2f, 0.8f);
        Host.Run(0.3f);
        Assert.False(first.activeSelf);
        Assert.True(next.activeSelf);
    }

    [Fact]
    public void GameDataRotatesPhotoAndFaceSlotsListsNewestFirstAndKeepsItsKeys()
    {
        GameData data = GameData.instance;
        foreach (string f in Directory.GetFiles(data.getPhotoSaveDir(), "*.png")) File.Delete(f);
        string[] photos = new string[12];
        for (int i = 0; i < 12; i++) File.WriteAllBytes(photos[i] = data.getPhotoSavePath(), new byte[1]);
        Assert.EndsWith("/Photo9.png", photos[9]);
        Assert.Equal(photos[0], photos[10]);
        Assert.Equal(1, PlayerPrefs.GetInt("PhotoSavedIndexKey"));
        Assert.Equal(new[] { photos[1], photos[0], photos[9], photos[8] }, data.listAllPhoto().GetRange(0, 4));
        Assert.Equal(10, data.listAllPhoto().Count);

        for (int i = 0; i < 6; i++)
        {
            NewFacePath face = data.getNewFaceSavePath(i);
            File.WriteAllBytes(face.faceIcon, new byte[1]);
            File.WriteAllBytes(face.face, new byte[1]);
        }
        var faces = data.listAllNewFace();
        Assert.Equal(5, faces.Count);
        Assert.EndsWith("/NewFaceIcon0.png", faces[0].faceIcon);
        Assert.Equal(new[] { 5, 4, 3 }, new[] { faces[0].typeIndex, faces[1].typeIndex, faces[2].typeIndex });

        SupriseEffectInfo info = new SupriseEffectInfo { pos = new Vector3(1.5f, -2, 0), scale = Vector3.one, customHeadPath = "head.png" };
        data.setSupriseEffectInfo(info, 3);
        Assert.Equal("(1.5, -2.0, 0.0)", PlayerPrefs.GetString("SupriseHeadPos"));
        Assert.Equal(info.pos, data.getSupriseEffectInfo(0).pos);
        Assert.Equal("head.png", data.getSupriseEffectInfo(0).customHeadPath);
        data.unlockSuprise(2);
        Assert.True(data.isSupriseUnlocked(2) && !data.isSupriseUnlocked(3));
        data.setSurpriseIndex(9);
        Assert.Equal(7, PlayerPrefs.GetInt("SurpriseIndexKey"));
        Assert.True(data.unlockedAllSurprise());

        data.setFlashLightState(GameData.FlashlightState.eAuto);
        Assert.False(data.flashLightOpened());
        data.setFlashLightOpened(true);
        Assert.Equal(GameData.FlashlightState.eOn, data.getFlashLightState());
        Assert.Equal(1, PlayerPrefs.GetInt("FlashLightOpendKey"));

        string name = data.generateVideoName();
        Assert.Equal(data.getVideoSaveDir() + name + ".avi", data.getVideoSavePath());
    }
}
