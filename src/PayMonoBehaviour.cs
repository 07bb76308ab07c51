/*
 * Receives payment results as string messages and passes successful product ids to IapManagerBase.
 */
using System;
using UnityEngine;

public class PayMonoBehaviour : MonoBehaviour {
	public void OnPaySuccess(string result)
	{
		Debug.Log("PaySuccess:" + result);
		// The result is '|'-separated, and only the first field is used. For example, "sku1|x"
		// reports "sku1"; a string without '|' is passed whole.
		string[] strs = result.Split('|');
		IapManagerBase.instance.OnPurchaseSuccess(strs[0]);
	}
	public void OnPayFail(string result)
	{
		Debug.Log("PayFail:" + result);
	}

	public void Awake()
	{
		// Unity's native messaging finds receivers by GameObject name, so the object is renamed to
		// a fixed value.
		this.gameObject.name = "PayMonoBehaviour";
		DontDestroyOnLoad(this);
	}
}
