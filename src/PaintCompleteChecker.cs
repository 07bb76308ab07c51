using UnityEngine;

/// <summary>
/// Measures how much of its object's area the strokes have covered: the area (the painter's
/// canvas on the same object, else its sprite) is cut into a 32 x 32 grid, and only cells where
/// the target image (the painter's sourceTexture, else the sprite) is not transparent count.
/// Progress is the fraction of those cells within the brush radius of a stroke.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    private const int grid = 32;

    private bool[] counted;
    private bool[] touched;
    private int total;
    private int covered;
    private bool drawing;
    private Vector2 prevPos;

    public float Progress
    {
        get { return total == 0 ? 0 : (float)covered / total; }
    }

    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        Rect rect;
        Texture2D mask;
        float radius;
        Area(out rect, out mask, out radius);
        if (counted == null)
        {
            Build(mask);
        }
        Vector2 pos = transform.InverseTransformPoint((camera != null ? camera : Camera.main).ScreenToWorldPoint(screenPos));
        if (!drawing)
        {
            drawing = true;
            prevPos = pos;
        }
        float length = (pos - prevPos).magnitude;
        float step = System.Math.Max(radius / 2, rect.width / grid / 2);
        for (float d = 0; d < length; d += step)
        {
            Touch(rect, prevPos + (pos - prevPos) * (d / length), radius);
        }
        Touch(rect, pos, radius);
        prevPos = pos;
    }

    public void EndDraw()
    {
        drawing = false;
    }

    public void Reset()
    {
        counted = null;
        total = 0;
        covered = 0;
        drawing = false;
    }

    private void Area(out Rect rect, out Texture2D mask, out float radius)
    {
        RenderTexturePainter painter = GetComponent<RenderTexturePainter>();
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (painter != null)
        {
            rect = painter.LocalRect();
            mask = painter.sourceTexture;
            radius = painter.LocalBrushRadius();
            return;
        }
        Sprite sprite = sr != null ? sr.sprite : null;
        rect = sprite != null ? new Rect(-sprite.pivot.x / sprite.pixelsPerUnit, -sprite.pivot.y / sprite.pixelsPerUnit, sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit) : new Rect(-0.5f, -0.5f, 1, 1);
        mask = sprite != null ? sprite.texture : null;
        radius = rect.width / 16;
    }

    /// <summary>
    /// Picks the cells that count: those whose centre is not transparent in the mask.
    /// </summary>
    private void Build(Texture2D mask)
    {
        counted = new bool[grid * grid];
        touched = new bool[grid * grid];
        for (int i = 0; i < counted.Length; i++)
        {
            float u = (i % grid + 0.5f) / grid, v = (i / grid + 0.5f) / grid;
            counted[i] = mask == null || mask.GetPixel((int)(u * mask.width), (int)(v * mask.height)).a > 0.1f;
            total += counted[i] ? 1 : 0;
        }
    }

    private void Touch(Rect rect, Vector2 pos, float radius)
    {
        for (int i = 0; i < counted.Length; i++)
        {
            if (!counted[i] || touched[i])
            {
                continue;
            }
            Vector2 center = new Vector2(rect.x + (i % grid + 0.5f) * rect.width / grid, rect.y + (i / grid + 0.5f) * rect.height / grid);
            if ((center - pos).magnitude <= radius)
            {
                touched[i] = true;
                covered++;
            }
        }
    }
}
