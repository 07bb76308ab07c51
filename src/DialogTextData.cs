/*
 * Loads key/value text pairs from dialogtext.txt in streaming assets and serves them by key. A
 * caller runs LoadData, which empties the table and starts a coroutine that fills it. GetText
 * reads the same dictionary, so it returns an empty string for every key until that coroutine has
 * stored the entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DialogTextData : MonoBehaviour
{
    /// <summary>
    /// Set by whichever instance woke last; the object survives scene loads.
    /// </summary>
    public static DialogTextData Instance;
    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    Dictionary<string, string> dict = new Dictionary<string, string>();

    public void LoadData()
    {
        dict.Clear();
        // The coroutine is started by its name, so this string must match the LoadText method.
        StartCoroutine("LoadText");
    }

    IEnumerator LoadText()
    {
        Debug.Log("LoadDialogText");
        // The file is read with WWW rather than File, going through the streaming assets path as a
        // request.
        WWW www = new WWW(Path.Combine(Application.streamingAssetsPath, "dialogtext.txt"));
        yield return www;
        if (www.isDone)
        {
            // Empty lines are dropped by RemoveEmptyEntries before parsing.
            string[] strList = www.text.Split("\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in strList)
            {
                // Each line is key;value. For example, "title;Hello;x" stores "Hello" under
                // "title" and ignores the extra field. Lines without ';' are skipped, and a
                // repeated key keeps its last value.
                string[] list = item.Split(';');
                if (list.Length < 2)
                    continue;
                dict[list[0]] = list[1];
            }
        }
        www.Dispose();
    }

    //获取内容
    public string GetText(string name)
    {
        // Unknown keys, and any lookup made before loading finishes, return an empty string rather
        // than throwing.
        if (dict.ContainsKey(name))
        {
            return dict[name];
        }
        else
        {
            return "";
        }
    }

}
