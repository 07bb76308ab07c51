// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject): no Java here;
// calls are recorded in AndroidJavaObject.calls and answer default. The billing class
// "com.pay.Paymanager" answers unpaid: only a test's ReportPurchase/ReportPayFail sends the device's
// message to the GameObject "PayMonoBehaviour".
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // "class.method(arg,...)" for every call, in order.
        public static readonly List<string> calls = new List<string>();

        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        // Test side: the billing service reports a purchase of id, as the device does.
        public static void ReportPurchase(string id)
        {
            Send("OnPaySuccess", id + "|0");
        }

        // Test side: the billing service reports a failed purchase.
        public static void ReportPayFail(string result)
        {
            Send("OnPayFail", result);
        }

        private static void Send(string message, string result)
        {
            GameObject go = GameObject.Find("PayMonoBehaviour");
            if (go != null)
            {
                go.SendMessage(message, result);
            }
        }

        private T Answer<T>(string methodName, object[] args)
        {
            Record(methodName, args);
            // A Java object result is another stand-in object of the same class (e.g. getInstance).
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default(T);
        }

        private void Record(string methodName, object[] args)
        {
            calls.Add(className + "." + methodName + "(" + string.Join(",", args ?? new object[0]) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
