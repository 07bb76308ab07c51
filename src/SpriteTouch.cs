using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Touch events of a sprite: onDown when a press starts over the object's Collider2D, onUp on its
/// release, onClick when that release is over the collider too (a tap). Scenes bind the tap
/// handlers (e.g. Ball.OnSingleClick with the ball object) to onClick.
/// </summary>
public class SpriteTouch : MonoBehaviour
{
    [SerializeField]
    protected UnityEvent m_onDown = new UnityEvent();
    public UnityEvent onDown { get { return m_onDown; } }

    [SerializeField]
    protected UnityEvent m_onUp = new UnityEvent();
    public UnityEvent onUp { get { return m_onUp; } }

    [SerializeField]
    protected UnityEvent m_onClick = new UnityEvent();
    public UnityEvent onClick { get { return m_onClick; } }

    private bool m_isDown;

    void Update()
    {
        if (!m_isDown && !Input.GetMouseButtonDown(0) || Camera.main == null)
        {
            return;
        }
        Collider2D col = GetComponent<Collider2D>();
        bool over = col != null && col.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (!m_isDown)
        {
            if (over)
            {
                m_isDown = true;
                m_onDown.Invoke();
            }
        }
        else if (!Input.GetMouseButton(0))
        {
            m_isDown = false;
            m_onUp.Invoke();
            if (over)
            {
                m_onClick.Invoke();
            }
        }
    }

    void OnDisable()
    {
        m_isDown = false;
    }
}
