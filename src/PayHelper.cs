/*
 * Wraps a Java payment object reached through Unity's Android bridge. The lazily created singleton
 * fetches that object once from the Java class's static getInstance. Buy and StartOwnedPurchases
 * forward calls to it by Java method name.
 */
using UnityEngine;

public class PayHelper
{
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;

    private static PayHelper _instance;
    public  PayHelper()
    {
        jc = new AndroidJavaClass("com.pay.Paymanager");
        // Every later call goes through this object, so the Java class must provide a static
        // getInstance.
        jo = jc.CallStatic<AndroidJavaObject>("getInstance");
    }
	public  void Buy(string id)
	{
		// The product id is passed unchanged to the Java method gameBuy.
		jo.Call("gameBuy",id);
	}
    public void StartOwnedPurchases()
    {
		jo.Call("OwnedPurchases");
    }

    public static PayHelper Instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new PayHelper();
            }
            return _instance; 
        }
    }
}
