/*
 * Turns mouse presses on this object's 2D collider into press, click and release events, without
 * going through the UI event system. A press counts only when this collider is the first hit at
 * the pointer. When the button comes up, onClick fires if the pointer is still over it, and
 * onRelease fires every time.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressSwitch : UnityEngine.MonoBehaviour
{
	public UnityEngine.LayerMask layerMask;

	[UnityEngine.SerializeField]
	protected UnityEngine.Events.UnityEvent m_onClick = new UnityEngine.Events.UnityEvent();

	[UnityEngine.SerializeField]
	protected UnityEngine.Events.UnityEvent m_onPress = new UnityEngine.Events.UnityEvent();

	[UnityEngine.SerializeField]
	protected UnityEngine.Events.UnityEvent m_onRelease = new UnityEngine.Events.UnityEvent();

	/// <summary>
	/// When true, presses over UI elements are ignored, as judged by InputUtil.CheckMouseOnUI.
	/// </summary>
	public bool checkOnUGUI = true;

	private UnityEngine.Collider2D m_col;

	private bool m_isDown;

	public UnityEngine.Events.UnityEvent onClick
	{
		get
		{
			return this.m_onClick;
		}
	}

	public UnityEngine.Events.UnityEvent onPress
	{
		get
		{
			return this.m_onPress;
		}
	}

	public UnityEngine.Events.UnityEvent onRelease
	{
		get
		{
			return this.m_onRelease;
		}
	}

	private void Start()
	{
		this.m_col = base.GetComponent<UnityEngine.Collider2D>();
	}

	private void Update()
	{
		// Returns before both the press and release checks while the collider is missing or
		// disabled.
		if (this.m_col == null || !this.m_col.enabled)
		{
			return;
		}
		if (UnityEngine.Input.GetMouseButtonDown(0))
		{
			if (!this.checkOnUGUI || !InputUtil.CheckMouseOnUI())
			{
				// Maps the mouse position to world space with Camera.main. Only the first hit
				// counts, so another collider returned first blocks the press.
				UnityEngine.Collider2D[] pressHits = UnityEngine.Physics2D.OverlapPointAll(UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition), this.layerMask);
				if (pressHits != null && pressHits.Length > 0 && pressHits[0] == this.m_col)
				{
					this.m_isDown = true;
					this.m_onPress.Invoke();
				}
			}
		}
		if (this.m_isDown && UnityEngine.Input.GetMouseButtonUp(0))
		{
			UnityEngine.Collider2D[] releaseHits = UnityEngine.Physics2D.OverlapPointAll(UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition), this.layerMask);
			if (releaseHits != null && releaseHits.Length > 0 && releaseHits[0] == this.m_col)
			{
				this.m_onClick.Invoke();
			}
			// The release fires after the click, whether or not the click fired.
			this.m_isDown = false;
			this.m_onRelease.Invoke();
		}
	}
}
