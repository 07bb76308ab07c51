/*
 * Tracks which in-app packs the player owns and which individual items are still locked, storing
 * both as PlayerPrefs entries. Awake builds allGoods, the list of locked entries, from those
 * entries and then subscribes to PluginManager purchase and restore events. Each successful
 * purchase or restore writes an owned flag through SetBuy and rebuilds the list. CheckRights
 * answers lock queries by searching allGoods. SetRights unlocks one item by removing its entry and
 * storing either a permanent flag or a timestamp that lapses after 24 hours. The Buy methods
 * refuse to start a payment for a pack already covered by an owned one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class IapManagerBase : MonoBehaviour
{
	/// <summary>
	/// Written by Awake or the setter; the getter only reads it.
	/// </summary>
	private static IapManagerBase _inst;

	/// <summary>
	/// Each entry is something still locked, and an item with no entry here is usable. InitGoods
	/// rebuilds the list from PlayerPrefs and SetRights removes entries from it.
	/// </summary>
	private System.Collections.Generic.List<Goods> allGoods = new System.Collections.Generic.List<Goods>();

	/// <summary>
	/// Raised by SetBuy for the all, items and foods packs, but not for no-ads.
	/// </summary>
	public UnityEngine.Events.UnityAction onPurchaseItemsSuccess;

	/// <summary>
	/// Raised at the end of OnRestoreQuerySuccess, after the list is rebuilt, whether or not
	/// anything was restored.
	/// </summary>
	public UnityEngine.Events.UnityAction onRestoreQuerySuccess;

	/// <summary>
	/// Raised by OnRestoreSuccess with no arguments, so the restored id is not passed on.
	/// </summary>
	public UnityEngine.Events.UnityAction onRestoreSuccess;

	public static IapManagerBase instance
	{
		get
		{
			// AddComponent runs Awake at once on the new active object, and Awake stores it in
			// _inst, so later calls return that same component.
			if (IapManagerBase._inst == null)
			{
				UnityEngine.GameObject gameObject = new UnityEngine.GameObject("[IapManager]");
				return gameObject.AddComponent<IapManagerBase>();
			}
			return IapManagerBase._inst;
		}
		set
		{
			IapManagerBase._inst = value;
		}
	}

	/// <summary>
	/// Rebuilds allGoods from the owned flags. Owning the all pack, or owning all three of items,
	/// no-ads and foods, leaves the list empty, so every check passes. Otherwise an entry for the
	/// all pack is added, and then each pack that is not yet owned adds its locked entries.
	/// AddItemsGoods leaves out any index whose own unlock is still in force.
	/// </summary>
	private void InitGoods()
	{
		// GetIAPID returns its key unchanged, so each id here is also the PlayerPrefs key of that
		// pack's owned flag.
		string iAPID = this.GetIAPID("IAPID_ALL");
		string iAPID2 = this.GetIAPID("IAPID_ITEMS");
		string iAPID3 = this.GetIAPID("IAPID_NO_ADS");
		string iAPID4 = this.GetIAPID("IAPID_FOODS");
		this.allGoods.Clear();
		if (this.IsBuy(iAPID) || (this.IsBuy(iAPID2) && this.IsBuy(iAPID3) && this.IsBuy(iAPID4)))
		{
			return;
		}
		// Pack-level entries use index -1, while item entries use the item numbers listed below.
		Goods goods = new Goods(ItemType.eAll, -1, this.GetIAPID("IAPID_ALL"), false);
		this.allGoods.Add(goods);
		if (!this.IsBuy(iAPID2))
		{
			// In every category only the even items 2 to 20 are locked; items not listed are never
			// added and so are always usable.
			this.AddItemsGoods(ItemType.eMakeupBlusher, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMakeupBrow, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMakeupEyelash, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMakeupEyeline, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMakeupEyeshadow, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMakeupMouth, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMakeupPupil, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMakeupHair, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eDressupBody, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eDressupD, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eDressupPants, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eDressupShoes, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eDressupW, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiC, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffiti, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor1, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor2, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor3, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor4, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor5, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor6, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor7, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor8, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor9, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor10, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor11, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiColor12, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiPattern, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eGraffitiAerosol, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eRehearse, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eStageBack, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eStageSide, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eStageLight, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
			this.AddItemsGoods(ItemType.eMatchPlayerSound, new int[]
			{
				2,
				4,
				6,
				8,
				10,
				12,
				14,
				16,
				18,
				20
			}, this.GetIAPID("IAPID_ITEMS"), LockType.eVideoLock);
		}
		// The foods pack locks shop items 2, 3 and 4.
		if (!this.IsBuy(iAPID4))
		{
			this.AddItemsGoods(ItemType.eShop, new int[]
			{
				2,
				3,
				4
			}, this.GetIAPID("IAPID_FOODS"), LockType.eVideoLock);
		}
		// Because GetIAPID returns its key unchanged, this reads the same no-ads flag as iAPID3.
		if (!this.IsBuy(this.GetIAPID(iAPID3)))
		{
			Goods goods2 = new Goods(ItemType.eNoADs, -1, this.GetIAPID(iAPID3), false);
			this.allGoods.Add(goods2);
		}
	}

	/// <summary>
	/// True when either the all pack or the no-ads pack is owned. It reads the flags directly, not
	/// allGoods.
	/// </summary>
	public bool CheckADRights()
	{
		string iAPID = this.GetIAPID("IAPID_ALL");
		string iAPID2 = this.GetIAPID("IAPID_NO_ADS");
		return this.IsBuy(iAPID) || this.IsBuy(iAPID2);
	}

	/// <summary>
	/// Returns false only while a matching entry is still in allGoods. The caller's idx is one less
	/// than the stored number, hence idx + 1: passing idx 1 matches the entry for item 2. With
	/// GameData.enableLock off, every item counts as unlocked.
	/// </summary>
	public bool CheckRights(ItemType type, int idx = -1)
	{
		if (!GameData.enableLock)
		{
			return true;
		}
		foreach (Goods current in this.allGoods)
		{
			if (current.type == type && current.itemIdx == idx + 1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Unlocks the first entry that matches type and idx + 1 and returns true. It returns false
	/// when nothing matches, for example when the item is already unlocked. The key is the enum
	/// name, an underscore and the stored number, such as eMakeupBrow_4, which is the same key
	/// AddItemsGoods reads.
	/// </summary>
	public bool SetRights(ItemType type, int idx, LockType lockType)
	{
		using (System.Collections.Generic.List<Goods>.Enumerator enumerator = this.allGoods.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Goods current = enumerator.Current;
				if (current.type == type && current.itemIdx == idx + 1)
				{
					// The method returns below without advancing the enumerator again, so removing
					// the entry inside the loop does not trip the list's change check.
					this.allGoods.Remove(current);
					string text = type.ToString() + "_" + current.itemIdx.ToString();
					// A video unlock stores the current ticks so that AddItemsGoods relocks the
					// item after 24 hours. An IAP unlock stores 1, which does not lapse. Any other
					// lock type only removes the entry until the next rebuild.
					if (lockType != LockType.eVideoLock)
					{
						if (lockType == LockType.eIAPLock)
						{
							UnityEngine.PlayerPrefs.SetInt(text, 1);
						}
					}
					else
					{
						UnityEngine.PlayerPrefs.SetString(text, System.DateTime.Now.Ticks.ToString());
					}
					UnityEngine.PlayerPrefs.Save();
					UnityEngine.Debug.Log("SetRights for " + type.ToString() + "_" + current.itemIdx.ToString());
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The product id and the PlayerPrefs key are the same string.
	/// </summary>
	private string GetIAPID(string key)
	{
		string result = key;
		return result;
	}

	/// <summary>
	/// Uses the same ownership test as InitGoods: the all pack is already covered if it is owned or
	/// if all three of its parts are owned.
	/// </summary>
	public void BuyAll()
	{
		string iAPID = this.GetIAPID("IAPID_ALL");
		string iAPID2 = this.GetIAPID("IAPID_ITEMS");
		string iAPID3 = this.GetIAPID("IAPID_NO_ADS");
		string iAPID4 = this.GetIAPID("IAPID_FOODS");
		if (this.IsBuy(iAPID) || (this.IsBuy(iAPID2) && this.IsBuy(iAPID3) && this.IsBuy(iAPID4)))
		{
			// Shows a toast instead of opening a payment.
			PluginManager.Instance.internalSDk.makeToast("你已购买该礼包");
		}
		else
		{
			PayHelper.Instance.Buy(iAPID);
		}
	}

	/// <summary>
	/// A pack counts as owned if it or the all pack was bought; BuyFoods and BuyADs use the same
	/// test.
	/// </summary>
	public void BuyItems()
	{
		string iAPID = this.GetIAPID("IAPID_ITEMS");
		string iAPID2 = this.GetIAPID("IAPID_ALL");
		if (this.IsBuy(iAPID) || this.IsBuy(iAPID2))
		{
			PluginManager.Instance.internalSDk.makeToast("你已购买该礼包");
		}
		else
		{
			PayHelper.Instance.Buy(iAPID);
		}
	}

	public void BuyFoods()
	{
		string iAPID = this.GetIAPID("IAPID_FOODS");
		string iAPID2 = this.GetIAPID("IAPID_ALL");
		if (this.IsBuy(iAPID) || this.IsBuy(iAPID2))
		{
			PluginManager.Instance.internalSDk.makeToast("你已购买该礼包");
		}
		else
		{
			PayHelper.Instance.Buy(iAPID);
		}
	}

	/// <summary>
	/// Starts the purchase through PluginManager.PurchaseById as an in-app SKU, not through
	/// PayHelper as the other packs do.
	/// </summary>
	public void BuyADs()
	{
		string iAPID = this.GetIAPID("IAPID_NO_ADS");
		string iAPID2 = this.GetIAPID("IAPID_ALL");
		if (this.IsBuy(iAPID) || this.IsBuy(iAPID2))
		{
			PluginManager.Instance.internalSDk.makeToast("你已购买该礼包");
		}
		else
		{
			PluginManager.Instance.PurchaseById(iAPID, SkuType.INAPP);
		}
	}

	/// <summary>
	/// Any result comes back through the PluginManager events subscribed in InitIapCallback.
	/// </summary>
	public void Restore()
	{
		PluginManager.Instance.RestoreAllPurchases();
	}

	/// <summary>
	/// A second instance destroys its own GameObject and skips setup, so only the first one builds
	/// the list and subscribes. The instance that stays persists across scene loads.
	/// </summary>
	private void Awake()
	{
		if (IapManagerBase._inst != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		IapManagerBase._inst = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.InitGoods();
		this.InitIapCallback();
	}

	/// <summary>
	/// Called once from Awake by the instance that stays.
	/// </summary>
	private void InitIapCallback()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent += new System.Action<string>(this.OnPurchaseSuccess);
		PluginManager.Instance.OnRestoreQuerySuccessEvent += new System.Action<string[]>(this.OnRestoreQuerySuccess);
		PluginManager.Instance.OnRestoreSuccessEvent += new System.Action<string>(this.OnRestoreSuccess);
		PluginManager.Instance.OnStartIapEvent += new System.Action(this.OnProductRequestBegin);
		PluginManager.Instance.OnEndIapEvent += new System.Action(this.OnProductRequestEnd);
	}

	/// <summary>
	/// Any nonzero stored int counts as owned, and a missing key reads as 0.
	/// </summary>
	private bool IsBuy(string iapId)
	{
		return UnityEngine.PlayerPrefs.GetInt(iapId, 0) != 0;
	}

	/// <summary>
	/// Writes the owned flag and notifies listeners, but leaves rebuilding allGoods to the caller.
	/// </summary>
	private void SetBuy(string iapId)
	{
		UnityEngine.PlayerPrefs.SetInt(iapId, 1);
		// Only the packs that unlock items notify onPurchaseItemsSuccess.
		if (iapId == this.GetIAPID("IAPID_ALL") || iapId == this.GetIAPID("IAPID_ITEMS") || iapId == this.GetIAPID("IAPID_FOODS"))
		{
			if (this.onPurchaseItemsSuccess != null)
			{
				this.onPurchaseItemsSuccess();
			}
		}
		// The all pack removes ads as well as the no-ads pack does.
		if (iapId == this.GetIAPID("IAPID_ALL") || iapId == this.GetIAPID("IAPID_NO_ADS"))
		{
			PluginManager.Instance.IsAdRemovedByIAP = true;
		}
	}

	/// <summary>
	/// Adds a locked entry for each index in items whose own unlock is not in force. For eIAPLock
	/// that means the key's stored int is not 1. For eVideoLock it means at least 24 hours have
	/// passed since the ticks SetRights stored. Any other lock type adds nothing.
	/// </summary>
	private void AddItemsGoods(ItemType type, int[] items, string iapID, LockType lockType = LockType.eVideoLock)
	{
		for (int i = 0; i < items.Length; i++)
		{
			string key = type.ToString() + "_" + items[i].ToString();
			if (lockType != LockType.eVideoLock)
			{
				if (lockType == LockType.eIAPLock)
				{
					if (UnityEngine.PlayerPrefs.GetInt(key) != 1)
					{
						Goods goods = new Goods(type, items[i], iapID, false);
						this.allGoods.Add(goods);
					}
				}
			}
			else
			{
				string text = UnityEngine.PlayerPrefs.GetString(key);
				// A missing key yields an empty string, which is read as 0 ticks. An item that was
				// never unlocked therefore looks far older than 24 hours and stays locked. A
				// stored value that is not a number makes long.Parse throw.
				text = ((text.Length <= 0) ? "0" : text);
				long num = long.Parse(text);
				long ticks = System.DateTime.Now.Ticks;
				long num2 = ticks - num;
				// Ticks are 100-nanosecond units, so multiplying by 1e-7 gives seconds and
				// dividing by 3600 gives hours. For example, an unlock stored 36,000,000,000 ticks
				// ago is 3600 s, or 1 hour, so it stays unlocked.
				float num3 = (float)num2 * 1E-07f;
				float num4 = num3 / 3600f;
				if (num4 >= 24f)
				{
					Goods goods2 = new Goods(type, items[i], iapID, false);
					this.allGoods.Add(goods2);
				}
			}
		}
	}

	/// <summary>
	/// Marks the no-ads product bought through the same path as a real purchase success, including
	/// the toast and the rebuild, and turns ads off.
	/// </summary>
	public void TestBuyAll()
	{
		string iAPID = this.GetIAPID("IAPID_NO_ADS");
		this.OnPurchaseSuccess(iAPID);
		PluginManager.Instance.IsAdRemovedByIAP = true;
	}

	/// <summary>
	/// Receives the product id from PluginManager's purchase success event. It stores ownership
	/// first and then rebuilds allGoods, so items covered by the new pack unlock at once.
	/// </summary>
	public void OnPurchaseSuccess(string iapId)
	{
		this.SetBuy(iapId);
		PluginManager.Instance.internalSDk.makeToast("礼包购买成功");
		this.allGoods.Clear();
		this.InitGoods();
	}

	/// <summary>
	/// Shows a fixed alert; the id is not used.
	/// </summary>
	private void OnPurchaseFailed(string iapId)
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
	}

	private void OnPurchaseCancelled(string iapId)
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Your purchase was canceled. No purchase was made and your account was not charged.");
	}

	private void OnRestoreFailed(string iapId)
	{
		PluginManager.Instance.internalSDk.popAlertDialog("We have detected a problem restoring your purchases. No purchases were restored. Please check your device settings and storage and try again later..");
	}

	/// <summary>
	/// A null or empty array is treated as no purchases found. In both cases the list is rebuilt
	/// and onRestoreQuerySuccess is raised.
	/// </summary>
	private void OnRestoreQuerySuccess(string[] iapIds)
	{
		if (iapIds != null && iapIds.Length > 0)
		{
			for (int i = 0; i < iapIds.Length; i++)
			{
				string iapId = iapIds[i];
				// Each restored id goes through SetBuy, so listeners and the ad flag react just as
				// they would for a new purchase.
				this.SetBuy(iapId);
			}
			PluginManager.Instance.internalSDk.popAlertDialog("Your content has been restored!");
		}
		else
		{
			PluginManager.Instance.internalSDk.popAlertDialog("No purchase record has been found.");
		}
		this.allGoods.Clear();
		this.InitGoods();
		if (this.onRestoreQuerySuccess != null)
		{
			this.onRestoreQuerySuccess();
		}
	}

	private void OnRestoreSuccess(string iapId)
	{
		if (this.onRestoreSuccess != null)
		{
			this.onRestoreSuccess();
		}
	}

	private void OnRestoreCancelled(string iapId)
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Sorry, restore transaction failed !");
	}

	private void OnNoRestore()
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Sorry! It looks like you haven't purchased anything yet.");
	}

	private void OnProductRequestBegin()
	{
	}

	private void OnProductRequestEnd()
	{
	}

	private void OnProductsNotReady()
	{
		PluginManager.Instance.internalSDk.popAlertDialog("Purchase not ready.");
	}
}
