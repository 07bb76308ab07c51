/*
 * Drives a rolling-pin step. While the stick hovers over the collider named flop, hover time
 * accumulates, and every 1.7 seconds the dough and flour sprites advance to the next numbered
 * image. At step 3 the stick turns a quarter turn and sends OnRotate to its grandparent. Rolling
 * then continues to step 7, plays a ding, slides the stick away and sets isFinished. A looping
 * rolling sound plays while hovering and stops on hover-out, on drag end or when a phase ends.
 */
using DG.Tweening;
using UnityEngine;

public class StickForFlour: MonoBehaviour
{
    private float _passTime;
    private int _step = 1;
    public GameObject flour;
    public GameObject flop;
    private bool _isVert;
    public bool isFinished;

    /// <summary>
    /// Tracks whether the rolling loop is playing, so each stop path stops it once and the next
    /// hover starts it again.
    /// </summary>
    private bool _isPlayingVoice;

    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDrag;
    }

    // Update is called once per frame
    void Update() {
    }

    public void OnHoverOut()
    {
        if (_isPlayingVoice)
        {
            _isPlayingVoice = false;
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rolling.mp3"));
        }
    }

    public void OnEndDrag(SpriteDrag drag)
    {
        if (_isPlayingVoice)
        {
            _isPlayingVoice = false;
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rolling.mp3"));
        }
    }

    public void OnHover(Collider2D[] cols)
    {
        foreach (var col in cols)
        {
            if (col.name == "flop")
            {
                // Time is added once per matching collider per call, so it counts only while the
                // stick is over flop.
                _passTime += Time.deltaTime;

                if (!_isPlayingVoice)
                {
                    _isPlayingVoice = true;
                    AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Rolling.mp3"), 1,true,false,true);
                }

                if (!_isVert)
                {
                    // A new step is reached once step × 1.7 s of hovering has passed: step 1
                    // becomes 2 at 1.7 s, and step 2 becomes 3 at 3.4 s, which starts the rotation
                    // below.
                    if (_step * 1.7f <= _passTime)
                    {
                        _step++;
                        flour.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/dough_original" + _step + ".png";
                        flop.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/flour" + _step + ".png";
                    }

                    if (_step >= 3)
                    {
                        _isVert = true;
                        if (_isPlayingVoice)
                        {
                            _isPlayingVoice = false;
                            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance
                                .GetSoundPath("Rolling.mp3"));
                        }

                        // Dragging is paused during the 0.5 s rotation and turned back on in its
                        // completion callback.
                        gameObject.GetComponent<SpriteDrag>().enabled = false;
                        transform.DORotate(new Vector3(0, 0, 90), 0.5f, RotateMode.Fast).OnComplete(() =>
                        {
                            transform.parent.parent.gameObject.SendMessage("OnRotate");
                            gameObject.GetComponent<SpriteDrag>().enabled = true;
                        });
                    }
                }
                else
                {
                    // The timer is not reset, so the vertical phase keeps the same schedule: step
                    // 4 at 5.1 s, up to step 7 at 10.2 s.
                    if (_step * 1.7f <= _passTime)
                    {
                        _step++;

                        flour.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/dough_original" + _step + ".png";
                        flop.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/flour" + _step + ".png";
                    }

                    if (_step >= 7)
                    {
                        _isVert = true;

                        if (_isPlayingVoice)
                        {
                            _isPlayingVoice = false;
                            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance
                                .GetSoundPath("Rolling.mp3"));
                        }
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance
                            .GetSoundPath("Ding.mp3"));
                        gameObject.GetComponent<SpriteDrag>().enabled = false;
                        transform.DOMoveX(20, 0.5f);
                        isFinished = true;
                    }
                }

            }
        }
    }
}
