/*
 * Captures chosen transforms by moving them and their children onto a dedicated layer, rendering
 * renderCamera into a screen-sized render texture, copying a sub-rectangle into a Texture2D, and
 * then restoring their layers. The rectangle comes either from two child markers of m_camereZone
 * or from a box centred on this object's screen position. Each capture goes to the configured
 * sprite renderers and painters, whose scale changes only on the first capture after
 * ClearAllCaptureTarget. CaculateTransparentPercent compares opaque pixel counts against a
 * baseline stored per key.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class ScreenCaptureRect : MonoBehaviour
{
    public Camera renderCamera;
    public Vector2 captureOffset = Vector2.zero;
    public Vector2 captureSize = new Vector2(0.5f, 0.5f);

    public GameObject m_camereZone;

    public string screenShotLayer = "ScreenShot";

    public RenderTexturePainter outPutPainter;
    public SpriteRenderer outPutSprite;

    public RenderTexturePainter[] outPutPainters;
    public SpriteRenderer[] outPutSprites;
    protected SpriteRenderer defaultRender;


    protected List<Transform> _captureList = new List<Transform>();
    protected List<int> _captureListLayer = new List<int>();

    /// <summary>
    /// Maps a key to the opaque pixel count of the first capture taken under it, which is the
    /// baseline for later ratios.
    /// </summary>
    protected Dictionary<string, int> _alphaDic = new Dictionary<string, int>();

    public Transform[] captureList;

    private bool scaleOnce = false;
    // The newest capture; the next capture frees it unless the arrays still show it.
    private Texture2D lastCapture;
    void Start()
    {
        if (captureList != null)
        {
            // When captureList is non-null this replaces the list, dropping targets added through
            // AddCaptureTarget before Start ran.
            _captureList = captureList.ToList();
        }
    }


    public void AddCaptureTarget(Transform target)
    {
        _captureList.Add(target);
    }
    public void ClearAllCaptureTarget()
    {
        // Resetting scaleOnce makes the next capture multiply the output scales again, on top of
        // the scale left by earlier captures.
        scaleOnce = false;
        _captureList.RemoveAll((Transform)=>{ return true; });
    }

    public Texture2D Capture()
    {
        if (_captureList.Count == 0)
            return null;

        _captureListLayer.Clear();
        // Only each target's own layer is recorded, and the restore loop writes it onto the whole
        // subtree. A transform added twice records the screenshot layer for its second entry, and
        // because that entry is restored last, the target stays on that layer.
        for (int i = 0; i < _captureList.Count; i++)
        {
            Transform trans = _captureList[i];
            _captureListLayer.Add(trans.gameObject.layer);
            setLayer(trans, LayerMask.NameToLayer(screenShotLayer));
        }

        // This must run between the two loops, so the targets sit on screenShotLayer while
        // the camera renders.
        Texture2D tex = CaptureToOutputs();

        for (int i = 0; i < _captureList.Count; i++)
        {
            Transform trans = _captureList[i];
            setLayer(trans, _captureListLayer[i]);
        }
        return tex;
    }

    public float CaculateTransparentPercent(string key)
    {
        Debug.Log("CaculateTransparentPercent key: "+key);
        Texture2D tex = Capture();

        int alphaCount = 0;

        // A pixel counts as opaque when its alpha exceeds 0.001.
        for (int i = 0; i < tex.width; i++)
        {
            for (int j = 0; j < tex.height; j++)
            {
                Color color = tex.GetPixel(i, j);

                if (color.a > 0.001f)
                {
                    alphaCount += 1;
                }
            }
        }

        // The first call for a key stores the count and returns 1. Later calls return current over
        // baseline, so 400 of 1000 gives 0.4, and a baseline of 0 returns 0.01 instead of
        // dividing.
        if (_alphaDic.ContainsKey(key)==false)
        {
            _alphaDic[key] = alphaCount;
            Debug.Log("alphaCount1: " + alphaCount);
            return 1;
        }
        else
        {
            Debug.Log("alphaCount: " + alphaCount);
            if(_alphaDic[key]< 0.01f)
            {
                return 0.01f;
            }
            else
            {
                return (float)alphaCount / (float)_alphaDic[key];
            }
        }
    }

    public void ClearTransparentPercent(string key)
    {
        _alphaDic.Remove(key);
    }
    public void ClearAllTransparentPercent()
    {
        _alphaDic.Clear();
        _alphaDic = new Dictionary<string, int>();
    }

    /// <summary>
    /// Recursive: sets the layer on parent and on every descendant.
    /// </summary>
    private void setLayer(Transform parent, int index)
    {
        parent.gameObject.layer =index ;
        for(int i = 0; i < parent.childCount; i++)
        {
            Transform go = parent.GetChild(i);
            go.gameObject.layer = index;
            setLayer(go, index);
        }
    }
    private Texture2D CaptureToOutputs()
    {
        // Without a zone, the box is captureSize times 100 pixels, centred on this object's screen
        // position plus captureOffset. The default 0.5 gives 50 by 50, so a screen position of
        // (400, 300) yields x 375 and y 275.
        Vector2 textureSize = captureSize * 100;
        Rect rects = new Rect(0, 0, Screen.width, Screen.height);
        if(m_camereZone!=null && m_camereZone.activeSelf)
        {
            // Child 0 marks the top-left corner and child 1 the bottom-right in screen space,
            // because x comes from child 0 and the height is child 0's y minus child 1's y.
            Vector3 zoneMin = m_camereZone.transform.GetChild(0).position;
            Vector3 zoneMax = m_camereZone.transform.GetChild(1).position;
            zoneMin = renderCamera.WorldToScreenPoint(zoneMin);
            zoneMax = renderCamera.WorldToScreenPoint(zoneMax);

            rects.x = zoneMin.x;
            rects.y = zoneMax.y;
            rects.width = zoneMax.x - zoneMin.x;
            rects.height = zoneMin.y - zoneMax.y;

        }else
        {
            // 3D世界相机上的对象的世界位置转换为相机渲染到屏幕上对应的位置
            Vector3 screenPos = renderCamera.WorldToScreenPoint(transform.position);
            rects.x = screenPos.x - textureSize.x / 2 + captureOffset.x;
            rects.y = screenPos.y - textureSize.y / 2 + captureOffset.y; //最终得到的是个目标图片的底边起点

            rects.size = textureSize;
        }


        Texture2D captureTex = CaptureCamera(renderCamera, rects);

        

        if (outPutSprites != null)
        {
            // The arrays receive a new texture only on the first capture after a reset; later
            // captures reach only outPutSprite and outPutPainter.
            if (scaleOnce==false)
            {
                Sprite sprite = Sprite.Create(captureTex, new Rect(0, 0, captureTex.width, captureTex.height), Vector2.one * 0.5f, 100);
                foreach (var render in outPutSprites)
                {
                    render.sprite = sprite;
                    Vector3 local = render.transform.localScale;
                    // Scale is multiplied by Native2dScreenUtil.GetScreenWidth() times 100 over
                    // Screen.width, and likewise for height, once per reset, so repeated captures
                    // do not compound it.
                    local.x = local.x * (Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width);
                    local.y = local.y * (Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height);
                    render.transform.localScale = local;
                }


            }
        }

        if (outPutSprite != null)
        {
            Sprite sprite = Sprite.Create(captureTex, new Rect(0, 0, captureTex.width, captureTex.height), Vector2.one * 0.5f, 100);
            // The sprite made of the previous capture goes with it.
            if (lastCapture != null && outPutSprite.sprite != null && outPutSprite.sprite.texture == lastCapture)
            {
                GameObject.DestroyImmediate(outPutSprite.sprite);
            }
            outPutSprite.sprite = sprite;
            if(scaleOnce == false)
            {
                Vector3 local = outPutSprite.transform.localScale;
                local.x = local.x * (Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width);
                local.y = local.y * (Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height);
                outPutSprite.transform.localScale = local;
            }
            
        }

        if (outPutPainters != null)
        {
            if (scaleOnce==false)
            {
                foreach (var painter in outPutPainters)
                {
                    painter.sourceTexture = captureTex;
                    Vector3 local = painter.transform.localScale;
                    local.x = local.x * (Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width);
                    local.y = local.y * (Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height);
                    painter.transform.localScale = local;
                }
                
            }
        }

        if(outPutPainter != null)
        {
            outPutPainter.sourceTexture = captureTex;
            if (scaleOnce==false)
            {
                Vector3 local = outPutPainter.transform.localScale;
                local.x = local.x * (Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width);
                local.y = local.y * (Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height);
                outPutPainter.transform.localScale = local;
            }
        }

        // The previous texture is destroyed unless a sprite or painter in the arrays still holds
        // it, since the arrays keep the texture from their last refresh.
        bool arraysShowLast = (outPutSprites != null && outPutSprites.Any(r => r.sprite != null && r.sprite.texture == lastCapture))
            || (outPutPainters != null && outPutPainters.Any(p => p.sourceTexture == lastCapture));
        if (lastCapture != null && !arraysShowLast)
        {
            GameObject.DestroyImmediate(lastCapture);
        }
        lastCapture = captureTex;
        scaleOnce = true;
        return captureTex;
    }

    void TestOutPutSprite()
    {
    }

    Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // 准备用来保存的画板数据 
        Rect captureRect;
        captureRect = new Rect();

        // The render texture always spans the full screen, so rect is read from it in screen
        // pixels.
        captureRect.size = new Vector2(Screen.width, Screen.height);

        RenderTexture screenRT = new RenderTexture((int)captureRect.width, (int)captureRect.height, 0);
        Graphics.SetRenderTarget(screenRT);
        // Clearing to alpha 0 before rendering leaves every pixel the camera does not draw
        // transparent, which is what the opaque count relies on.
        GL.Clear(true, true, new Color(1,1,1,0));
        RenderTexture.active = null;

        //使用摄像机渲染到RenderTexture
        camera.targetTexture = screenRT;
        // Renders once into screenRT; targetTexture is reset afterwards so the camera draws to the
        // screen again.
        camera.Render();
        //激活当前显示的那个RenderTexture.
        RenderTexture.active = screenRT;

        Texture2D screenCap = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        //创建一个Texture2D对象用来接收前面激活的RenderTexture里的数据。
        screenCap.ReadPixels(rect, 0, 0, false);
        screenCap.Compress(false);
        screenCap.Apply();

        //清除图像数据，避免内存泄露。
        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.DestroyImmediate(screenRT);
        return screenCap;
    }


    /// <summary>
    /// Reads from whatever render target is active at the time, with no camera render.
    /// </summary>
    Texture2D Capture(Rect rect)
    {
        Texture2D screenCap = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        screenCap.ReadPixels(rect, 0, 0, false);
        screenCap.Apply();

        return screenCap;
    }
}
