using UnityEngine;
using System.Collections;
using System.IO;
using OpenCVForUnity;
using UnityEngine.UI;

/// <summary>
/// The video half of VCR: makes one video file of the recorded JPEG frames, and plays the frames
/// back in the preview.
/// </summary>
public partial class VCR {

    /// <summary>
    /// Writes the frames of the working folder, in order, into one Motion-JPEG video at the
    /// recorded rate, one frame a step, reporting the share done (1 after the last frame). Then
    /// onRecordEnd runs, which may move the folder with the video (SaveOriData), and the video is
    /// handed to the album from where it is then.
    /// </summary>
    private IEnumerator CreateVideo() {
        CountFrames();
        GameData.instance.generateVideoName();
        string videoPath = GameData.instance.getOriVideoSavePath();
        Size vfs = GameData.instance.videoFrameSize;
        VideoWriter writer = new VideoWriter(videoPath, VideoWriter.fourcc('M', 'J', 'P', 'G'), fps, new Size((int)vfs.width, (int)vfs.height));
        for (currentFrame = 0; currentFrame < frameCount; currentFrame++) {
            Mat frame = Imgcodecs.imread(dir + currentFrame + ".jpg");
            writer.write(frame);
            frame.release();
            if (onRecord != null) {
                onRecord((currentFrame + 1f) / frameCount);
            }
            yield return null;
        }
        writer.release();

        if (onRecordEnd != null) {
            onRecordEnd();
        }
        mp4Path = File.Exists(videoPath) ? videoPath : finalVideoDir + Path.GetFileName(videoPath);
        ExecFFmpegBinaryFinish(mp4Path);
    }

    /// <summary>
    /// Shows the recorded frames on the RawImage of the object "Previewer", one after another at
    /// the recorded rate and from the first again after the last, until StopPreviewVideo.
    /// </summary>
    private IEnumerator PlayVideo() {
        if (previewer == null) {
            previewer = GameObject.Find("Previewer");
        }
        CountFrames();
        currentFrame = 0;
        // The first frame shows at once.
        timeAdd = 1f / fps;
        while (previewing && frameCount > 0) {
            if (timeAdd >= 1f / fps) {
                timeAdd -= 1f / fps;
                ShowFrame(currentFrame);
                currentFrame = (currentFrame + 1) % frameCount;
            }
            yield return null;
            timeAdd += Time.deltaTime;
        }
    }

    /// <summary>
    /// Counts the frames in the working folder and the rate they were taken at: the frames over
    /// the recorded length, e.g. 20 frames in 6.5 s give 3 a second (at least 1).
    /// </summary>
    private void CountFrames() {
        dir = GameData.instance.getVideoSaveDir();
        frameCount = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.jpg").Length : 0;
        fps = System.Math.Max(1, (int)System.Math.Round(frameCount / videoLength));
    }

    private void ShowFrame(int index) {
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
        tex.LoadImage(File.ReadAllBytes(dir + index + ".jpg"));
        previewer.GetComponent<RawImage>().texture = tex;
        // Only the frame on show is kept.
        if (lastTexture != null) {
            Destroy(lastTexture);
        }
        lastTexture = tex;
    }
}
