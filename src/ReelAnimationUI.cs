/*
 * Sweeps a "_Rect" vector on a private copy of an Image's material. Awake fills every component
 * with float.MinValue. Once a sprite is present, the third component climbs from minus the sprite
 * width to 0 by 10 pixels per frame, with onStart at the beginning and onEnd at the end, after
 * which updates stop.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ReelAnimationUI : MonoBehaviour
{
    Material mat;
    bool end = false;

    [SerializeField]
    protected UnityEvent m_onStart = new UnityEvent();

    [SerializeField]
    protected UnityEvent m_onEnd = new UnityEvent();

    float x = float.NaN;
    float max = float.NaN;
    Rect rec = Rect.zero;

    public UnityEvent onStart
    {
        get { return m_onStart; }
    }

    public UnityEvent onEnd
    {
        get { return m_onEnd; }
    }

    void Awake()
    {

        // The material is copied and assigned back so the per-frame writes reach only this Image.
        mat = Object.Instantiate<Material>(GetComponent<Image>().material);
        Vector4 _rect = new Vector4(float.MinValue, float.MinValue, float.MinValue, float.MinValue);
        mat.SetVector("_Rect", _rect);
        GetComponent<Image>().material = mat;
    }

    void Start()
    {

    }

    void OnDestroy()
    {
        // The copy made in Awake belongs to this component alone.
        Destroy(mat);
    }

    // Update is called once per frame
    void Update()
    {
        if (end)
            return;
        if (GetComponent<Image>().sprite != null)
        {
            if (rec.Equals(Rect.zero))
            {
                rec = GetComponent<Image>().sprite.textureRect;

                rec = new Rect(rec.min.x, rec.min.y, rec.width, rec.height);

                // Values stay in pixels: a 300-pixel-wide sprite starts at -300 and ends after 30
                // frames.
                x = -(rec.max.x - rec.min.x);
                max = 0;

                onStart.Invoke();
            }
            if (float.IsNaN(x))
                return;
            x += 10;
            Vector4 _rect = new Vector4(-(rec.max.x - rec.min.x), -(rec.max.y - rec.min.y), x, 0);
            mat.SetVector("_Rect", _rect);

            if (x >= max)
            {
                onEnd.Invoke();
                end = true;
            }
        }
    }
}
