/*
 * Animates an hourglass. OnStart tweens the upper and lower parts to their target positions over
 * totalTime using DOTween, while Update flips the sand sprite every 0.2 seconds. When the lower
 * tween completes, the sand is hidden and isFinished is set, which stops the flipping.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HourGlass : MonoBehaviour
{
    public Transform up;
    public Transform upPos;
    public Transform down;
    public Transform downPos;

    public Image sand;

    public float totalTime;

	void Start()
	{
    }

    public void OnStart()
    {
        sand.gameObject.SetActive(true);
        up.DOMove(upPos.position, totalTime);
        down.DOMove(downPos.position, totalTime).OnComplete(() =>
        {
            sand.gameObject.SetActive(false);
            _isStart = false;
            isFinished = true;
        });

        // timePass, _step and isFinished are not reset here, so once a run has finished, Update
        // stays idle on any later call.
        _isStart = true;
    }

    public int GetPassedTime()
    {
        // Whole seconds since OnStart, truncated, so 2.9 seconds gives 2.
        return (int)timePass;
    }

    public bool isFinished;
    private bool _isStart;
    private int _step;

    private float timePass;

    void Update()
    {
        if (isFinished || !_isStart)
        {
            return;
        }

        timePass += Time.deltaTime;
        // Because _step starts at 0, the first active frame flips at once. Sprites then alternate
        // between hourglass_s1 and hourglass_s0 as _step climbs. At most one flip happens per
        // frame, so frames longer than 0.2 seconds make the flipping fall behind the clock.
        if (timePass >= _step * 0.2)
        {
            ++_step;
            sand.overrideSprite = Resources.Load("hourglass/hourglass_s" + (_step % 2), typeof(Sprite)) as Sprite;
        }
    }
}
