/*
 * Animates a content RectTransform inside a given rect over a set time through one lazily created
 * instance that holds the state of a single scroll. Each Scroll method re-anchors or records the
 * content, sets a direction or an offset, starts a countdown and passes the duration to
 * UIManager.instance.LockScreen. Update then moves the content each frame until the countdown
 * ends. A new call replaces any scroll in progress.
 */
using DG.Tweening;
using UnityEngine;

public class ScrollRectHelper : MonoBehaviour
{

    private static ScrollRectHelper _instance;
    public static ScrollRectHelper instance
    {
        get
        {
            // Creates a GameObject holding the helper on first access.
            if (_instance == null)
            {
                GameObject obj = new GameObject("[SrollRectHelper]");
                _instance = obj.AddComponent<ScrollRectHelper>();
            }
            return _instance;
        }
    }

    private float countTime = 0;
    private float totalScrollTime = 0.5f;
    RectTransform content;
    bool beginScroll;
    Vector3 tempPos = Vector3.zero;
    private Vector2 direction = Vector2.zero;

    private Vector2 offset = Vector2.zero;
    
    public void ScrollToLeft(RectTransform rect, RectTransform content , float time = 1.5f)
    {

        direction = new Vector2(1f, 0);
        offset = new Vector2(0f, 0);

        content.pivot = new Vector2(0, 0.5f);
        content.anchorMin = new Vector2(0, 0.5f);
        content.anchorMax = new Vector2(0, 0.5f);
        tempPos = content.anchoredPosition;
        // With pivot and anchors at the left middle, x = rect width minus content width shows the
        // content's right end, and Update moves x to 0. For example, widths 800 and 2000 start at
        // -1200, reach -600 halfway and end at 0.
        tempPos.x = rect.rect.width - content.rect.width;
        content.anchoredPosition = tempPos;
        this.content = content;
        totalScrollTime = time;
        countTime = totalScrollTime;
        beginScroll = true;

        
        UIManager.instance.LockScreen(totalScrollTime);
    }

    public void ScrollToTop(RectTransform rect, RectTransform content, float time = 1.5f)
    {
        direction = new Vector2(0, 1f);

        offset = new Vector2(0f, 0);



        content.pivot = new Vector2(0.5f, 0f);
        content.anchorMin = new Vector2(0.5f, 0f);
        content.anchorMax = new Vector2(0.5f, 0f);

        tempPos = content.anchoredPosition;
        tempPos.y = 0;
        content.anchoredPosition = tempPos;
        this.content = content;
        totalScrollTime = time;
        countTime = totalScrollTime;

        // With a bottom anchor, y runs from 0 to rect height minus content height. Heights 1000
        // and 3000 end at -2000, which lines up the content's top with the rect's top.
        tempPos.y = rect.rect.height - content.rect.height;
        Debug.Log("tempPos.y: "+ tempPos.y);
        beginScroll = true;

        
        UIManager.instance.LockScreen(totalScrollTime);
    }

    public void ScrollOffsetY(RectTransform rect, RectTransform content, float offsetY=0, float time = 1.5f)
    {
        // Only the offset moves the content here, so a zero offset leaves it where it is.
        direction = Vector2.zero;

        offset = new Vector2(0f, offsetY);
        this.content = content;
        totalScrollTime = time;
        countTime = totalScrollTime;
        beginScroll = true;

        
        UIManager.instance.LockScreen(totalScrollTime);
    }


    // Update is called once per frame
    void Update()
    {
        if (beginScroll)
        {
            countTime -= Time.deltaTime;
            // Clamping to 0 still lets this frame run with countTime 0, so the direction modes
            // land exactly on their end positions.
            if (countTime < 0)
            {
                countTime = 0;
                beginScroll = false;
            }
            if (countTime >= 0f)
            {
                if (Mathf.Abs(offset.x) > 0 || Mathf.Abs(offset.y) > 0)
                {
                    // The offset is added each frame scaled by the remaining fraction, so the
                    // total movement depends on how many frames the scroll lasts rather than
                    // equalling offsetY.
                    content.anchoredPosition += offset * countTime / totalScrollTime;
                }

                else if (direction.x > 0f)
                {
                    content.anchoredPosition = new Vector2(tempPos.x * countTime / totalScrollTime, tempPos.y);
                }
                else if (direction.y > 0f)
                {
                    content.anchoredPosition = new Vector2( tempPos.x, tempPos.y * (totalScrollTime -countTime)/totalScrollTime);
                }
            }
            else
            {
                beginScroll = false;
            }

        }
    }
}
