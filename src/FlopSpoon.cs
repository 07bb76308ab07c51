/*
 * When hovered over the collider named griddle, turns off dragging, moves the spoon to posForDrop
 * and turns it to that rotation. It then fades the flop on the spoon out and the one on the
 * griddle in while particles play. After the fade-in, spoon and flop slide off to x = 20,
 * isFinished is set and DropFinished is sent to the grandparent.
 */
using UnityEngine;
using DG.Tweening;

public class FlopSpoon : MonoBehaviour
{
    public Transform posForDrop;
    public ParticleSystem ps;
    public Transform flopOnGriddle;
    public Transform flopOnSpoon;
    public Transform flop;
    public bool isFinished;

    public void OnHover(Collider2D[] gos)
    {
        foreach (Collider2D go in gos)
        {
            if (go.name == "griddle")
            {
                gameObject.GetComponent<SpriteDrag>().enabled = false;
                // Stops any tween still running on the spoon so it cannot fight the move.
                transform.DOKill();
                transform.DOMove(posForDrop.position, 0.5f).OnComplete(() =>
                {
                    transform.DORotateQuaternion(posForDrop.rotation, 0.5f).OnComplete(() =>
                    {
                        flopOnSpoon.gameObject.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 1f)
                            ;
                        flopOnGriddle.gameObject.GetComponent<SpriteRenderer>()
                            .DOColor(new Color(1, 1, 1, 1), 1f)
                            .OnComplete(() =>
                            {
                                transform.DOMoveX(20, 0.5f);
                                flop.DOMoveX(20, 0.5f);
                                isFinished = true;
                                transform.parent.parent.gameObject.SendMessage("DropFinished");
                            });
                        // Particles start together with the fades, not after them.
                        ps.Play();
                    });
                });
            }
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
