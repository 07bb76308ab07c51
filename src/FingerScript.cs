/*
 * Animates hint fingers: Update cycles this finger's sprite frames every half second, and static
 * helpers loop tweens on any finger transform. doJumpFinger and doMoveFinger show the child
 * renderer, jump or glide from start to end, hide it, snap back and wait two seconds, forever.
 * doUpdownFinger bobs the finger 0.2 units up and back. Each sequence takes the transform as its
 * id, so a new helper call or HideFinger kills the previous loop first, and all positions keep the
 * finger's own z.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FingerScript : MonoBehaviour
{
    public Material Mat;
    public Sprite[] fingers;
    public Sprite clickEffect;
    public SpriteRenderer ClickEffectRender;
    public SpriteRenderer m_Render = null;
    float INTERVAL = 0.5f;//每隔多久切换图片
    float m_DeltaTime = 0f;
    int m_Count = 0;

    private void Start()
    {
        m_Render.material = Mat;
    }

    // Update is called once per frame
    void Update()
    {
        m_DeltaTime += Time.deltaTime;
        if (fingers.Length > 0 && m_DeltaTime > INTERVAL)
        {
            // The modulo wraps the frames; with three sprites the order runs 0, 1, 2, 0.
            m_Render.sprite = fingers[m_Count % fingers.Length];
            m_DeltaTime = 0.0f;
            m_Count++;
        }
    }

    public static void doJumpFinger(Transform finger, Vector3 startPost, Vector3 endPost, float time = 1.4f)
    {
        Vector3 startPos = new Vector3(startPost.x, startPost.y , finger.position.z);
        Vector3 dropPos = new Vector3(endPost.x, endPost.y, finger.position.z);
        // Kills the old loop before repositioning, so its callbacks cannot move the finger back
        // afterwards.
        DOTween.Kill(finger);

        finger.position = startPos;

        finger.gameObject.SetActive( true);
        DOTween.Sequence().AppendCallback(() => {

            finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
        }).Append( finger.DOJump(dropPos,2, 1, time).SetEase(Ease.Linear)).AppendCallback(()=> {
            finger.GetComponentInChildren<SpriteRenderer>().enabled = false;
            finger.position = startPos;
        }).AppendInterval(2).SetId(finger).SetLoops(-1);
    }

    public static void doMoveFinger(Transform finger, Vector3 startPost, Vector3 endPost, float time = 1.4f)
    {
        Vector3 startPos = new Vector3(startPost.x, startPost.y, finger.position.z);
        Vector3 dropPos = new Vector3(endPost.x, endPost.y, finger.position.z);
        DOTween.Kill(finger);

        finger.position = startPos;

        finger.gameObject.SetActive(true);
        DOTween.Sequence().AppendCallback(() => {

            finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
        }).Append(finger.DOMove(dropPos,  time).SetEase(Ease.Linear)).AppendCallback(() => {
            finger.GetComponentInChildren<SpriteRenderer>().enabled = false;
            finger.position = startPos;
        }).AppendInterval(2).SetId(finger).SetLoops(-1);
    }

    public static void doUpdownFinger(Transform finger,Vector3 pos)
    {
        DOTween.Kill(finger);
        finger.GetComponentInChildren<SpriteRenderer>().enabled = true;
        Vector3 startPos = new Vector3(pos.x, pos.y, finger.position.z);
        finger.position = startPos;
        finger.gameObject.SetActive(true);
        // Both targets are computed when the sequence is built, after the snap to pos, so it moves
        // up to pos + 0.2 and back to pos.
        DOTween.Sequence().Append( finger.DOMove(finger.position+ new Vector3(0, 0.2f, 0),  0.5f).SetEase(Ease.Linear)).Append(finger.DOMove(finger.position,  0.5f).SetEase(Ease.Linear)).SetLoops(-1).SetId(finger);
    }

    public static void HideFinger(GameObject fingerObject)
    {
        if (fingerObject != null)
        {
            // Kills by transform, matching the ids set by the helpers.
            DOTween.Kill(fingerObject.transform);
            fingerObject.gameObject.SetActive(false);
        }
    }
}
