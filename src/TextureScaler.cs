using UnityEngine;

/// <summary>
/// Resizes a texture by drawing it into a render texture on the GPU and reading the pixels back.
/// </summary>
public class TextureScaler
{
    public static Texture2D scaled(Texture2D src, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        // Leaves the new render texture active, so the ReadPixels below reads the scaled image
        // from it.
        RenderTexture rtt = _gpu_scale(src, width, height, mode);

        //Get rendered data back as a new texture
        Texture2D ret = new Texture2D(width, height, TextureFormat.ARGB32, true);
        ret.Resize(width, height);
        // The read rectangle starts at the origin and is exactly the target size.
        ret.ReadPixels(texR, 0, 0, true);
        ret.Apply(true);
        RenderTexture.active = null;
        Object.DestroyImmediate(rtt);
        return ret;
    }

    public static void scale(Texture2D tex, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        // The result is read into the source texture itself, replacing its contents and size.
        RenderTexture rtt = _gpu_scale(tex, width, height, mode);

        // Update new texture
        tex.Resize(width, height);
        tex.ReadPixels(texR, 0, 0, true);
        tex.Apply(true); // Apply
        RenderTexture.active = null;
        Object.DestroyImmediate(rtt);
    }

    static RenderTexture _gpu_scale(Texture2D src, int width, int height, FilterMode fmode)
    {
        //We need the source texture in VRAM because we render with it
        src.filterMode = fmode;
        // Uploads pending CPU-side changes so the GPU draw uses the current pixels.
        src.Apply(true);

        //Using RTT for best quality and performance
        RenderTexture rtt = new RenderTexture(width, height, 32);

        //Set the RTT in order to render to it
        Graphics.SetRenderTarget(rtt);

        //Setup 2D matrix in range 0..1, so nobody needs to care about sized
        GL.LoadPixelMatrix(0, 1, 1, 0);

        //Then clear & draw the texture to fill the entire RTT.
        GL.Clear(true, true, new Color(0, 0, 0, 0));
        // Draws into the unit rectangle set up by LoadPixelMatrix, so the source fills the whole
        // target whatever its size.
        Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
        return rtt;
    }
}
