/*
 * Plays sprites on an Image as a frame animation once Play is called, advancing one sprite every
 * interval Update calls. At the end it loops or hides the object; Stop hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SerizalFrameAnimation : MonoBehaviour
{

    public Sprite[] sprites;
    private Image _img;
    private int _count = 0;
    private int _imgCount = 0;
    private int _curIndex = 0;
    private bool _isFinished = false;
    private bool _isPlay = false;

    //默认循环
    public bool isLoop = true;
    //播放间隔帧数,如果设为0，则不播放了
    public int interval = 1;
    void Awake()
    {
        _img = gameObject.GetComponent<Image>();
        // The count is read once here, so sprites must be set before Awake and later changes to
        // the array are ignored.
        _imgCount = sprites.Length;
    }


    public void Play(int frame = 0)
    {
        if(frame != 0)
        {//指定第几帧播放
            // Only a frame from 1 to count minus 1 causes a jump; 0, negative and out-of-range
            // values keep the current index.
            if(frame > 0)
            {
                if (frame < _imgCount)
                {
                    _curIndex = frame;
                    _img.overrideSprite = sprites[_curIndex];
                    _img.SetNativeSize();
                }
            }
        }
        _isPlay = true;

    }

    public void Stop()
    {
        _isPlay = false;
        _img.gameObject.SetActive(false);
    }

    public int getCurFrameIndex()
    {
        return _curIndex;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Nothing clears _isFinished once it is set, so Play cannot restart a finished non-looping
        // run.
        if(!_isFinished)
        {
            if (_isPlay == true)
            {
                
                // _count is reset and then incremented, so interval 3 shows a sprite on every
                // third Update, starting with the first.
                if (interval > 0 && _count % interval == 0)
                {
                    _count = 0;
                    if (_curIndex >= _imgCount)
                    {
                        if (isLoop)
                        {
                            // Looping shows sprite 0 in the same step.
                            _curIndex = 0;
                        }
                        else
                        {
                            // A non-looping run hides the GameObject one step after its last
                            // sprite was shown.
                            _isFinished = true;
                            _img.gameObject.SetActive(false);
                            return;
                        }
                    }
                    _img.overrideSprite = sprites[_curIndex];
                    _img.SetNativeSize();
                    _curIndex++;
                }

                _count++;
            }
        }
        
    }
}
