/*
 * Records the vcrCamera view as numbered JPEG frames and handles the captured data afterwards.
 * Record sets a flag and starts a coroutine that renders into an off-screen texture. Until Stop
 * clears the flag, the coroutine writes one frame roughly every 0.3 seconds, then cleans up and
 * raises OnRecordEnd. Stop also stores the clip length. Other members move a finished capture
 * folder to an indexed location, save the encoded video after a permission request, and toggle a
 * preview flag.
 */
using UnityEngine;
using System.Collections;
using System;
using OpenCVForUnity;
using System.IO;
using Plugin_Ext;
using UnityEngine.UI;
using UnityEngine.Events;

public partial class VCR : MonoBehaviour {
    public Camera vcrCamera;
    private bool recording;
    private float startTime;
    private float endTime;
    private Size frameSize = GameData.instance.videoFrameSize;
    /// <summary>
    /// Static, so the last recorded length is shared by every VCR instance.
    /// </summary>
    private static float videoLength = 0f;
    private UnityAction onRecordEnd;
    private UnityAction<float> onRecord;
    public UnityAction OnRecordEnd {
        get {
            return onRecordEnd;
        }
        set {
            onRecordEnd = value;
        }
    }

    public UnityAction<float> OnRecord {
        get {
            return onRecord;
        }
        set {
            onRecord = value;
        }
    }

    string finalVideoDir;
    int currentFrame;
    float timeAdd;
    private Texture2D lastTexture = null;
    private int frameCount = 0;
    private string mp4Path = string.Empty;
    private string dir = string.Empty;
    private int fps;
    // Use this for initialization
    void Start() {

    }


    bool previewing = false;
    private GameObject previewer;
    // Update is called once per frame
    void Update() {
    }

    public void Record() {
        recording = true;
        StartCoroutine(SeriousPhotoes());
        startTime = Time.time;
    }

    public void Stop() {
        recording = false;
        endTime = Time.time;
        // Adds half a second to the measured span. Recording from time 2.0 to 5.0 gives 3.5.
        VCR.videoLength = endTime - startTime + 0.5f;
        startTime = endTime = 0f;
    }

    /// <summary>
    /// Empties the save directory first, so frames from an earlier run never mix with the new ones.
    /// </summary>
    public IEnumerator SeriousPhotoes() {
        string path = GameData.instance.getVideoSaveDir();
        if (Directory.Exists(path)) {
            Directory.Delete(path, true);
        }
        Directory.CreateDirectory(path);

        int index = 0;

        var VideoRect = new Rect(0, 0, Screen.width, Screen.height);
        GameData.instance.frameSize = new Size(VideoRect.width, VideoRect.height);
        Size vfs = GameData.instance.videoFrameSize;
        Debug.Log("SeriousPhotoes begin");
        // The camera draws into this texture for as long as it stays the camera's target, so each
        // loop pass reads a fresh image.
        RenderTexture videoCameraTarget = new RenderTexture((int)vfs.width, (int)vfs.height, 0);
        Texture2D tex = new Texture2D((int)vfs.width, (int)vfs.height, TextureFormat.RGB24, false);
        vcrCamera.targetTexture = videoCameraTarget;
        vcrCamera.Render();
        while (recording) {
            RenderTexture.active = videoCameraTarget;
            // The read starts at the screen origin but uses the video frame dimensions, not the
            // full screen size stored just above.
            var capRect = new Rect(VideoRect.x, VideoRect.y, (int)vfs.width, (int)vfs.height);
            tex.ReadPixels(capRect, 0, 0, false);
            tex.Apply();
            byte[] bytes = tex.EncodeToJPG();
            // Files are named by a running index appended directly to the directory string. Frame
            // 0 is "0.jpg" and frame 1 is "1.jpg".
            string aimPath = path + index + ".jpg";
            File.WriteAllBytes(aimPath, bytes);

            // Stop takes effect only when this wait ends, so up to one more frame may be written
            // after the flag is cleared.
            yield return new WaitForSeconds(0.3f);
            index++;
            RenderTexture.active = null;
            Resources.UnloadUnusedAssets();
        }
        Debug.Log("SeriousPhotoes end");
        vcrCamera.targetTexture = null;
        Destroy(videoCameraTarget);
        Destroy(tex);

        Debug.Log("frameCount: " + index);
        if (onRecordEnd != null) {
            onRecordEnd();
        }
    }

    /// <summary>
    /// Converts the "LeftBottom" and "RightTop" markers to screen points and clamps the lower-left
    /// corner to zero. If the upper-right corner lies past the screen edge, the size is clipped to
    /// the screen. For example, a lower-left x of -20 becomes 0, and a right x of 1100 on a
    /// 1080-wide screen gives a width of 1080.
    /// </summary>
    private Rect GetCaptureRect() {
        var lb = GameObject.Find("LeftBottom");
        var rt = GameObject.Find("RightTop");
        var lb2d = vcrCamera.WorldToScreenPoint(lb.transform.position);
        lb2d.x = lb2d.x < 0 ? 0 : lb2d.x;
        lb2d.y = lb2d.y < 0 ? 0 : lb2d.y;
        var rt2d = vcrCamera.WorldToScreenPoint(rt.transform.position);
        var width = rt2d.x > Screen.width ? Screen.width - lb2d.x : rt2d.x - lb2d.x;
        var height = rt2d.y > Screen.height ? Screen.height - lb2d.y : rt2d.y - lb2d.y;
        Debug.Log("Ori: " + lb2d.x + ", " + lb2d.y + "width: " + width + " height: " + height);
        Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);
        return new Rect(lb2d.x, lb2d.y, width, height);
    }

    public void SaveVideo() {
        StartCoroutine(CreateVideo());
    }
    /// <summary>
    /// Replaces any existing folder for this index with the current capture folder and remembers
    /// where it went.
    /// </summary>
    public void SaveOriData(int index) {
        string oriPath = GameData.instance.getVideoSaveDir();
        string aimPath = GameData.instance.getVideoSaveDir(index);
        if (Directory.Exists(aimPath)) {
            Directory.Delete(aimPath, true);
        }
        Directory.Move(oriPath, aimPath);
        finalVideoDir = aimPath;
    }

    private void ExecFFmpegBinaryFinish(string message) {
        // The handler is set before the request so that the permission result reaches it. A denial
        // raises the alert only on Android; on other platforms it does nothing.
        PluginManager.Instance.OnPermissionAction = (bool value, string code) => {
            if (value) {
                Plugin_Ext.PluginManager.Instance.sharePlugin.SaveVideo(mp4Path, "Video");
            } else if (Application.platform == RuntimePlatform.Android) {
                OnSaveVideoFailed();
            }
        };
        PluginManager.Instance.RequestPermission();
    }

    public void PreviewVideo() {
        this.previewing = true;
        StartCoroutine(PlayVideo());
    }

    /// <summary>
    /// Only clears the flag that PreviewVideo sets.
    /// </summary>
    public void StopPreviewVideo() {
        this.previewing = false;
    }

    private void OnSaveVideoFailed() {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }
    private void OnSaveVideoSuccessed() {
        PluginManager.Instance.internalSDk.popAlertDialog("Video saved in album.");
    }
}
