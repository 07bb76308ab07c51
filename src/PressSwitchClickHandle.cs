/*
 * Connects a PressSwitch on the same object to ClickHandle's lock handling. Press, release and
 * click are forwarded to this handle, and a locked item opens the mini store or a reward ad
 * instead of the normal handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressSwitchClickHandle : ClickHandle
{
	private PressSwitch pressSwitch;

	public UnityEngine.Events.UnityAction<UnityEngine.GameObject> onTouchDown;

	public UnityEngine.Events.UnityAction<UnityEngine.GameObject> onTouchUp;

	private void Awake()
	{
	}

	protected override void Start()
	{
		// base.Start runs first. Without a PressSwitch, no listeners are added.
		base.Start();
		this.pressSwitch = base.transform.GetComponent<PressSwitch>();
		if (this.pressSwitch != null)
		{
			this.pressSwitch.onPress.AddListener(new UnityEngine.Events.UnityAction(this.TouchDown));
			this.pressSwitch.onRelease.AddListener(new UnityEngine.Events.UnityAction(this.TouchUp));
			this.pressSwitch.onClick.AddListener(new UnityEngine.Events.UnityAction(this.Click));
		}
	}

	/// <summary>
	/// Records the clicked type and index in ClickHandle's statics before the rights check. For a
	/// locked decoration, a rewarded ad is shown, and UnLock runs only if its callback reports
	/// true. Other locked items open the mini store. A locked item with no popCanvas does nothing.
	/// </summary>
	private void Click()
	{
		ClickHandle.curClickedType = this.type;
		ClickHandle.curClickedItemIdx = this.itemIdx;
		if (!IapManagerBase.instance.CheckRights(this.type, this.itemIdx))
		{
			if (this.popCanvas != null)
			{
				if (this.isDecoration)
				{
					PluginManager.Instance.ShowInterstitialRewardAd(delegate(bool flag)
					{
						if (flag)
						{
							this.UnLock();
						}
					});
				}
				else
				{
					UIManager.ShowMiniStoreUI(this.popCanvas, this, this.isDecoration);
				}
			}
		}
		else if (this.OnClick != null)
		{
			this.OnClick(base.gameObject);
		}
	}

	private void TouchUp()
	{
		if (this.onTouchUp != null)
		{
			this.onTouchUp(base.gameObject);
		}
	}

	/// <summary>
	/// Runs the same lock check on press, but a locked item always goes to the mini store, with no
	/// ad branch.
	/// </summary>
	private void TouchDown()
	{
		ClickHandle.curClickedType = this.type;
		ClickHandle.curClickedItemIdx = this.itemIdx;
		if (!IapManagerBase.instance.CheckRights(this.type, this.itemIdx))
		{
			if (this.popCanvas != null)
			{
				UIManager.ShowMiniStoreUI(this.popCanvas, this, this.isDecoration);
			}
		}
		else if (this.onTouchDown != null)
		{
			this.onTouchDown(base.gameObject);
		}
	}
}
