/*
 * Sweeps the third component of a "_Rect" vector on the sprite's material from minus to plus half
 * the sprite width, one fixed step per frame. It fires onStart when the sprite size is first read,
 * and fires onEnd at the end of the sweep, after which updates stop.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class ReelAnimation : MonoBehaviour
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
        
        mat = GetComponent<SpriteRenderer>().material;
    }

    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        if (end)
            return;
        if(GetComponent<SpriteRenderer>().sprite != null)
        {
            if(rec.Equals(Rect.zero))
            {
                rec = GetComponent<SpriteRenderer>().sprite.textureRect;

                rec = new Rect(rec.min.x / 100f, rec.min.y / 100f, rec.width / 100f, rec.height / 100f);

                // Sizes are pixels divided by 100, so a 200-pixel-wide sprite sweeps from -1 to 1,
                // which takes about 20 frames at 0.1 per frame.
                x = -(rec.max.x - rec.min.x)/2;
                max = (rec.max.x - rec.min.x)/2;

                onStart.Invoke();
            }
            if (float.IsNaN(x))
                return;
            x += 0.1f;
            Vector4 _rect = new Vector4(-(rec.max.x-rec.min.x)/2, -(rec.max.y - rec.min.y) / 2, x, (rec.max.y - rec.min.y) / 2);
            mat.SetVector("_Rect", _rect);

            if (x >= max)
            {
                onEnd.Invoke();
                end = true;
            }
        }
	}
}
