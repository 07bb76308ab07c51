/*
 * Lets the player bite food by clicking. Each press outside UI paints a brush stroke into a
 * RenderTexturePainter at the cursor, bursts a bite particle there and plays a bite sound. Each
 * release queues a throttled measurement through ScreenCaptureRect. When the measured value drops
 * below eatDonePercent, onEateDone fires and eating stops.
 */
using UnityEngine;
using DG.Tweening;

public class TapEat : MonoBehaviour {
    public RenderTexturePainter painter;
    public ScreenCaptureRect screenCaptureRect;
    [Range(0.01f, 0.5f)]
    public float eatDonePercent = 0.1f;

    public event System.Action onEateDone;

    public bool enableEat = true;

    GameObject bitParticle;
    float audioLength = 0;
    float lastCaculatePercentTime;
    float time = 0;
    bool playingSound = false;
    bool measurePending = false;
    void Start () {
        // Divides the brush by the painter's x scale so strokes keep their world size; a painter
        // scaled 2 gets half the brush scale.
        painter.brushScale *= 1 / painter.transform.localScale.x;
        bitParticle = Instantiate(Resources.Load<GameObject>("Particle/Prefab/Bit"));
        bitParticle.transform.parent = transform.parent;
        bitParticle.GetComponent<Particle2DSystem>().sortingLayerName = "Game";
        bitParticle.GetComponent<Particle2DSystem>().sortingOrder = 100;
        bitParticle.GetComponent<Particle2DSystem>().playOnAwake = false;

        AudioClip clip = Resources.Load<AudioClip>(AudioPathManager.Instance.GetSoundPath("BITE.mp3"));
        if (clip != null)
        {
            // Without the clip, audioLength stays 0, so the playing flag is cleared on every
            // frame.
            audioLength = clip.length;
        }
    }

    void caculatePercent()
    {
        
        float percent = screenCaptureRect.CaculateTransparentPercent(gameObject.name);
        Debug.Log(percent);
        if (percent < eatDonePercent)
        {
            if (onEateDone != null)
            {
                onEateDone();
            }
            // With enableEat false, Update returns at once, so no further bites or measurements
            // happen until enableEat is set again.
            enableEat = false;
        };
    }

    public void ClearPainter()
    {
        painter.ClearCanvas();
    }

    void Update () {
        if (!enableEat)
        {
            return;
        }

        if (playingSound)
        {
            time += Time.deltaTime;
        }
        if (time >= audioLength)
        {
            time = 0;
            playingSound = false;
        }

        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI() && painter)
        {
            painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale, null, null);
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            bitParticle.transform.position = new Vector3(pos.x, pos.y, 0);
            bitParticle.GetComponent<Particle2DSystem>().Play();

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("BITE.mp3"));
            playingSound = true;
        }
      
        if (Input.GetMouseButtonUp(0))
        {
            if (painter)
            {
                painter.EndDraw();
            }
            // Set on every release, even after a press over UI, so such taps still lead to a
            // measurement.
            measurePending = true;
        }

        // Measuring is throttled to at most once per 0.8 seconds, since capturing the screen is
        // costly; a release inside that time is measured once it has passed.
        if (measurePending && Time.time - lastCaculatePercentTime > 0.8f)
        {
            // Clearing the flag and stamping the time first folds releases in the next 0.8 s into
            // one later measurement; e.g. a release at 1.0 s after a measurement at 0.5 s waits
            // until just past 1.3 s.
            measurePending = false;
            lastCaculatePercentTime = Time.time;
            caculatePercent();
        }
    } 

}
