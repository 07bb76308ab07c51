/*
 * Plays a frame animation by writing entries of the path array into the object's DynamicAsset url
 * while started. It loops, or stops after one pass.
 */
using UnityEngine;

public class TextureSwitch : MonoBehaviour {

    public string [] path;

    private bool _start;
    public int switchInterval = 0;
    private int _nowFrame = 0;
    private int _nowTick = 0;

    public bool isAutoStart;
    public bool isOneLoop;

    void Start()
    {
        if (isAutoStart)
        {
            _start = true;
        }
    }

    public void Play()
    {
        _start = true;
    }

    public void Stop()
    {
        _start = false;
    }

    public void SetFrame(int index)
    {
        // Sets the image without touching _nowFrame, so a later Play continues from the previous
        // frame index.
        if (index < path.Length)
        {
            var asset = gameObject.GetComponent<DynamicAsset>();
            asset.url = path[index];
        }
    }

	// Update is called once per frame
	void Update ()
	{
	    if (!enabled)
	    {
	        return;
	    }
        // _nowTick counts even while stopped, so Play can advance on its first frame. Intervals of
        // 0 and 1 both advance on every Update, and 3 advances on every third.
        if (_nowTick >= switchInterval && _start)
        {
            _nowTick = 0;

            // Incrementing before use means that, with more than one entry, the first frame shown
            // is path[1] and path[0] appears only after a wrap.
            _nowFrame = _nowFrame + 1;
            if (_nowFrame >= path.Length)
            {
                if (isOneLoop)
                {
                    // One-loop mode stops on the last frame; _nowFrame starts over so Play runs
                    // the loop again.
                    _nowFrame = 0;
                    Stop();
                    return;
                }
                _nowFrame = 0;
            }

            var asset = gameObject.GetComponent<DynamicAsset>();
            asset.url = path[_nowFrame];
        }
        _nowTick = _nowTick + 1;
    }
}
