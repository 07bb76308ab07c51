/*
 * Runs a three-cut sequence on a dough: the cutter slides to inPos, and each hovered collider
 * named line1, line2 or line3 plays a cut sound, turns dragging off, hides that line and plays its
 * cut animation. OnCutEnd then tweens the cutter back, lowers the current dough piece and advances
 * _cutStep. After the third step it plays a voice-over, slides the cutter off to x = 20 and sends
 * OnFinished to the parent.
 */
using UnityEngine;
using DG.Tweening;

public class CuttingMachine : MonoBehaviour
{
    public Transform[] doughs;
    public Transform[] lines;
    public Transform inPos;
    private Animation _anim;
    private int _cutStep;
    public bool isFinished;

    private SpriteDrag _drag;

    private void Start()
    {
        _anim = gameObject.GetComponent<Animation>();
        _drag = gameObject.GetComponent<SpriteDrag>();
        transform.DOMove(inPos.position, 0.5f);
    }

    public void OnHover(Collider2D[] cols)
    {
        foreach (Collider2D col2d in cols)
        {
            if (col2d.name == "line1")
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Cut food.mp3"));
                // Dragging stays off until the return tween started in OnCutEnd completes, so the
                // cutter cannot be moved while a cut plays.
                _drag.enabled = false;
                col2d.gameObject.SetActive(false);
                // Shows the next guide line; line3 shows none because it is the last cut.
                lines[1].gameObject.SetActive(true);
                _anim.Play("cutflour1");
            }
            else if (col2d.name == "line2")
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Cut food.mp3"));
                _drag.enabled = false;
                col2d.gameObject.SetActive(false);
                lines[2].gameObject.SetActive(true);
                _anim.Play("cutflour2");
            }
            else if (col2d.name == "line3")
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Cut food.mp3"));
                _drag.enabled = false;
                col2d.gameObject.SetActive(false);
                _anim.Play("cutflour3");
            }
        }
    }

    public void OnCutEnd()
    {
        transform.DOMove(inPos.position, 0.5f).OnComplete(() => { _drag.enabled = true; });
        // The drop shrinks with each step: 0.3 at step 0, 0.2 at step 1 and 0.1 at step 2. doughs
        // needs at least three entries.
        doughs[_cutStep].DOMoveY(doughs[_cutStep].position.y - (0.3f - _cutStep * 0.1f), 0.5f);
        _cutStep++;
        // Only the exact count of three finishes the task.
        if (_cutStep == 3)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"));
            transform.DOMoveX(20, 0.5f);
            transform.parent.gameObject.SendMessage("OnFinished");
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
