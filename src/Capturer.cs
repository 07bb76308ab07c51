/*
 * Renders captureCamera into a temporary screen-sized RenderTexture, then copies the screen
 * rectangle spanned by the scene objects named LeftBottom and RightTop into a new RGB24 texture,
 * which TakePhoto keeps in a field and returns. Save PNG-encodes that stored texture and writes it
 * to the given path.
 */
using UnityEngine;

public class Capturer : MonoBehaviour
{

    public Camera captureCamera;
    private Texture2D texture;

    void Start()
    {
    }

    void Update()
    {

    }

    public Texture2D TakePhoto()
    {
        Camera camera = captureCamera;
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
        camera.targetTexture = renderTexture;
        camera.Render();
        // ReadPixels inside Capture reads from the active render texture, so it must be set before
        // Capture runs and cleared after.
        RenderTexture.active = renderTexture;
        texture = Capture();
        RenderTexture.active = null;
        camera.targetTexture = null;
        Destroy(renderTexture);
        return texture;
    }

    private Texture2D Capture()
    {
        //截图的左下角
        GameObject leftBottomObj = GameObject.Find("LeftBottom");
        //截图的右上角
        GameObject rightTopObj = GameObject.Find("RightTop");

        Vector3 leftBottom;
        leftBottom = Camera.main.WorldToScreenPoint(leftBottomObj.transform.position);
        // Clamps the lower-left corner to the screen, so a corner at x = -20 reads from x = 0.
        leftBottom.x = leftBottom.x < 0 ? 0 : leftBottom.x;
        leftBottom.y = leftBottom.y < 0 ? 0 : leftBottom.y;

        Vector3 rigTop = Camera.main.WorldToScreenPoint(rightTopObj.transform.position);
        // A top-right corner past the screen stops at the edge: with Screen.width 1920,
        // leftBottom.x 100 and rigTop.x 2000, width is 1820.
        float width = (rigTop.x > Screen.width) ? Screen.width - leftBottom.x : rigTop.x - leftBottom.x;
        float height = (rigTop.y > Screen.height) ? Screen.height - leftBottom.y : rigTop.y - leftBottom.y;

        Debug.Log("Ori: " + leftBottom.x + ", " + leftBottom.y + "width: " + width + " height: " + height);
        Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);
        Texture2D captureTexture = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        Rect rect = new Rect(leftBottom.x, leftBottom.y, width, height);
        // Copies the rectangle from the active render texture to the texture's origin; Apply then
        // uploads it to the GPU.
        captureTexture.ReadPixels(rect, 0, 0, false);
        captureTexture.Apply();

        return captureTexture;
    }

    public byte[] Save(string path)
    {
        // Encodes whatever the last TakePhoto produced as PNG, matching the ".png" share path.
        // TakePhoto must run first or texture is null.
        byte[] bytes = this.texture.EncodeToPNG();

        Debug.Log("TakePhoto.path: " + path);
        System.IO.File.WriteAllBytes(path, bytes);

        return bytes;
    }
}
