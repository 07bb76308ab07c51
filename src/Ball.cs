/*
 * Runs a timed tap target. Play shrinks the "circle" child to zero over the given time. If the
 * shrink finishes first, the ball fails; if OnSingleClick comes first, it succeeds. Either way the
 * particles play, the ball hides, the matching callback gets this object, the sibling line is
 * removed and the object's destruction is scheduled.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.Events;

public class Ball : MonoBehaviour {

    GameObject circle;
    GameObject particle;
    GameObject ball;
    GameObject line;
    public Action<GameObject> onFailed;
    public Action<GameObject> onSuccess;
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Looks up children by name. The "line" sibling under the parent is optional, and line stays
    /// null when it is absent.
    /// </summary>
    void Init()
    {
        ball = transform.Find("ball").gameObject;
        circle = transform.Find("circle").gameObject;
        particle = transform.Find("Dec").gameObject;
        if (transform.parent.Find("line") != null)
        {
            line = transform.parent.Find("line").gameObject;
        }
    }

    public void Play(float time)
    {
        Init();
        // This completion handler is the failure path. It runs only if the tween ends without
        // being killed by a click.
        scale = circle.transform.DOScale(Vector3.zero, time).OnComplete(() =>
        {
            ball.SetActive(false);
            particle.GetComponent<Particle2DSystem>().Play();
            if (onFailed != null) {
                onFailed(gameObject);
            }
            ScheduleManager.Schedule(delegate()
            {
                UnityEngine.Object.Destroy(gameObject);
            }, 3, false, 1);
            if (line != null)
            {
                DestroyImmediate(line);
                line = null;
            }
        });
    }


    /// <summary>
    /// Kept so that a click can stop the shrink before its completion handler reports failure.
    /// </summary>
    Tweener scale;
    /// <summary>
    /// Relies on Play having run first, because Play fills particle through Init and creates scale.
    /// </summary>
    public void OnSingleClick(GameObject go)
    {
        InteractionUtile.instance.DisableTouchAndCollider(go);
        particle.GetComponent<Particle2DSystem>().Play();
        ball.SetActive(false);
        circle.SetActive(false);
        // Killing without completing keeps the failure handler from also firing after a success.
        scale.Kill(false);
        if (onSuccess != null) {
            onSuccess(gameObject);
        }
        ScheduleManager.Schedule(delegate()
        {
            UnityEngine.Object.Destroy(gameObject);
        }, 3, false, 1);
        if (line != null) {
            line.SetActive(false);
            Destroy(line);
            line = null;
        }
    }
}
