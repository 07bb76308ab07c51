/*
 * Puts a lock badge on a 2D sprite until it is unlocked, and turns mouse presses on its collider
 * into down, up and click events. A click while the badge exists opens the video or IAP popup that
 * matches lockType instead of firing onClick; a video unlock hands OnUnlock to the popup, which
 * saves the state and removes the badge.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

//精灵解锁
public class SpriteTouchLock : MonoBehaviour {

	public enum LockType{
		None,
		Iap,
		Video,
	}
	public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
	[Header("Unlock Setting")]
	public string id;
	public LockType lockType;
	public Sprite iapUnlockSprite;
	public Sprite adUnlockSprite;

	public Material unlockMat;
	public Vector2 lockSprPos;
	public float lockSprScale = 1;
	public float lockSprLocalZ = -1;
	/// <summary>
	/// Non-null only while the sprite is shown as locked; CheckClickLock and Unlock both test it.
	/// </summary>
	private SpriteRenderer m_lockSpr;

	[Space]
	public LayerMask layerMask; // layermask.
	public bool checkOnUGUI = true; // check it is on the ugui.
  [SerializeField]
  protected UnityEvent m_onClick = new UnityEvent(); // Action for this event.
  public UnityEvent onClick { get { return this.m_onClick; }}
  
  [SerializeField]
  protected UnityEvent m_onDown = new UnityEvent(); // Action for this event.
  public UnityEvent onDown { get { return this.m_onDown; }}
  
  [SerializeField]
  protected UnityEvent m_onUp = new UnityEvent(); // Action for this event.
  public UnityEvent onUp { get { return this.m_onUp; }}

	private Collider2D m_col;
	private bool m_isDown = false;
	/// <summary>
	/// Press time from realtimeSinceStartup, so the 0.5 second click window ignores Time.timeScale.
	/// </summary>
	private float m_touchTimeDelta;

	// Use this for initialization
	void Start () {
		m_col = GetComponent<Collider2D> ();
    // The badge is made only for a lock type other than None that UnlockManager reports as still
    // locked; otherwise m_lockSpr stays null and clicks go straight to onClick.
    if (lockType != LockType.None)
    {
      Sprite sprite = (lockType == LockType.Iap) ? iapUnlockSprite : adUnlockSprite;
      if (!UnlockManager.instance.GetSpriteUnlockStatus(this))
      {
        GameObject go = new GameObject("lockSprite");
        m_lockSpr = go.AddComponent<SpriteRenderer>();
        m_lockSpr.sprite = sprite;
        m_lockSpr.transform.SetParent(transform);
        m_lockSpr.transform.localPosition = new Vector3(lockSprPos.x, lockSprPos.y, lockSprLocalZ);
        m_lockSpr.transform.localScale = Vector3.one * lockSprScale;
      }
    }
	}

	void CheckClickLock(){
		if (m_lockSpr != null && lockType != LockType.None) {
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common"), 1.0f, 0f, true);
			// The badge sprite must match the one for the lock type; on a mismatch the click does
			// nothing at all.
			if (lockType == LockType.Video && m_lockSpr.sprite == adUnlockSprite) {
				ShowVideoAlert ();
			} else if (lockType == LockType.Iap && m_lockSpr.sprite == iapUnlockSprite) {
				ShowIapPopUp ();
			} 
		} else {
			m_onClick.Invoke();
		}
	}

	void ShowVideoAlert(){
		IapPopUp shop = BasePopUp.Show<IapPopUp>("MiniIapPopup");
		shop.shopType = iapShopType;
		shop.SetVideoUnlockCallback (id, OnUnlock);
	}

	void ShowIapPopUp(){
		Transform iapShop = Instantiate (Resources.Load<Transform> ("IapPopUp"));
		// Parented to the object tagged Canvas, then scale and position are reset so it sits at
		// the canvas centre at unit scale whatever the prefab holds.
		iapShop.SetParent( GameObject.FindGameObjectWithTag ("Canvas").transform );
		iapShop.localScale = Vector3.one;
		iapShop.localPosition = Vector3.zero;
	}

	void OnUnlock (){
		Unlock();
		AudioManager.Instance.PlaySoundEffect ("UI/KeyUnlock", 1.0f, 0f, true);
		Transform particle = Instantiate (Resources.Load<Transform>("IconParticle"));
		particle.SetParent (transform);
		particle.transform.localScale = Vector3.one;
		particle.transform.localPosition = Vector3.zero;
		Destroy (particle.gameObject, 3.0f);
		Sequence seq = DOTween.Sequence ();
		// The bump reads localScale.x when the sequence is built: at 1 it goes to 1.2 in 0.2 s and
		// back to 1, and all axes take that value.
		seq.Append (transform.DOScale (transform.localScale.x + 0.2f, 0.2f));
		seq.Append (transform.DOScale (transform.localScale.x, 0.2f));
		seq.Play ();
	}

	public void Unlock(bool save=true)
	{
		// With save false the badge is removed without writing anything to UnlockManager.
		if (save)
		{
			UnlockManager.instance .SaveSpriteIconUnlock(this);
		}
		if (m_lockSpr)
		{
			Destroy(m_lockSpr.gameObject);
		}
		m_lockSpr = null;
	}

	void Update(){
		if ( m_col == null || ! m_col.enabled )
			return;

		if (Input.GetMouseButtonDown(0))
		{
			if ( ! checkOnUGUI || ! InputUtil.CheckMouseOnUI())
			{
				Vector3 mousePos2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D[] cos = Physics2D.OverlapPointAll(mousePos2D,layerMask);
				// Counts only when this collider is the first one OverlapPointAll returns on
				// layerMask, so another collider listed first blocks the press.
				if(cos != null && cos.Length > 0 && cos[0] == m_col){
					m_isDown = true;
					m_touchTimeDelta = Time.realtimeSinceStartup;
					m_onDown.Invoke();
				}
			}
		}

		// A click counts only if it is released within 0.5 seconds over the same collider. onUp
		// fires on every release, even a later one or one off the sprite.
		if (m_isDown && Input.GetMouseButtonUp (0)) {
			Vector3 mousePos2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D[] cos = Physics2D.OverlapPointAll(mousePos2D,layerMask);
			if(Time.realtimeSinceStartup - m_touchTimeDelta < 0.5f && cos != null && cos.Length > 0 && cos[0] == m_col){
				CheckClickLock();					
			}
			m_isDown = false;
			m_onUp.Invoke();
		}
	}
}
