using UnityEngine;
using DG.Tweening;

/// <summary>
/// Fades the sprite to half alpha over 1 s and back over 1 s, looping forever. It needs a
/// SpriteRenderer on the same object.
/// </summary>
public class DoAlphaAction : MonoBehaviour
{
    SpriteRenderer _spr;
    // Use this for initialization
    void Start()
    {
        _spr = gameObject.GetComponent<SpriteRenderer>();
        Sequence seq = DOTween.Sequence();
        seq.Insert(0, _spr.DOColor(new Color(1, 1, 1, .5f), 1.0f))
            .Insert(1, _spr.DOColor(new Color(1, 1, 1, 1), 1.0f)).
            SetLoops(-1);
    }

    // Update is called once per frame
    void Update()
    {

    }

}
