/*
 * Drives a falling physics item. It gets a random drop speed and spin, and slows to rest when it
 * enters the trigger whose name matches triggerCollider. Once at rest it gives up its physics. It
 * falls again if it leaves that trigger before settling. If it is still moving fast after its
 * lifetime, it is destroyed. OnTrigger fires on each entry and OnDestory fires just before
 * removal; the body and tweener fields carry the settle state between these callbacks.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class DropItem : MonoBehaviour {

    public event Action OnTrigger;
    public event Action<GameObject> OnDestory;
    public PolygonCollider2D triggerCollider;
    public float dropLifeTime = 2f;
    private Rigidbody2D body;
    private Tweener tweener;
    private float nowLifeTime;
    void Start ()
    {
        body = GetComponent<Rigidbody2D>();
        // Starts with a downward speed between 0.1 and 0.8 units/s. The integer overload of
        // Random.Range gives a whole-number spin from -300 to 299 deg/s.
        body.velocity = new Vector2(0, UnityEngine.Random.Range(-0.1f,-0.8f));
        body.angularVelocity = UnityEngine.Random.Range(-300, 300);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The trigger is recognised by name, so any collider sharing that name counts.
        if (col.name == triggerCollider.name)
        {
            if (OnTrigger!=null)
            {
                OnTrigger();
            }
            // Eases the velocity to zero over a random 0.1–1 s. When it finishes, the collider and
            // body are removed and body is cleared, so Update stops timing the item and leaves it
            // in place.
            tweener = DOTween.To( getVelocity, setVelocity, Vector2.zero, UnityEngine.Random.Range(0.1f, 1f)).OnComplete(() =>
            {
                body = null;
                Destroy(GetComponent<Collider2D>());
                Destroy(GetComponent<Rigidbody2D>());
            });
            body.gravityScale = 0;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        // Leaving the trigger mid-settle cancels the ease and turns gravity back on. If settling
        // already finished, body is null and only the tween is dropped.
        if (col.name == triggerCollider.name)
        {
            tweener.Kill();
            tweener = null;
            if (body)
            {
                body.gravityScale = 1;
            }
        }
    }

    Vector2 getVelocity()
    {
        return body.velocity;
    }

    void setVelocity(Vector2 speed)
    {
        body.velocity = speed;
    }

    void OnTriggerStay2D(Collider2D collider)
    {
    }

    /// <summary>
    /// Time is counted only while the body exists. After dropLifeTime, the check repeats every
    /// frame, and the item is removed as soon as its vertical speed exceeds 0.2.
    /// </summary>
    void Update()
    {
        if (gameObject.activeSelf)
        {
            if (body != null)
            {
                nowLifeTime += Time.deltaTime;
                if (nowLifeTime >= dropLifeTime)
                {
                    if (Math.Abs(body.velocity.y) > 0.2f)
                    {
                        if (OnDestory != null)
                        {
                            OnDestory(gameObject);
                        }
                        // A settle tween still running would go on setting the destroyed body.
                        tweener.Kill();
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
