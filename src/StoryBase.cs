/*
 * Base for story segments. Play moves the segment to the origin, then runs the subclass PlayStory,
 * and subclasses raise onStoryEnd with their own transform when done. Stop hides the segment and
 * its ui and drops every end listener. OnSkip raises onStoryEnd at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StoryBase : MonoBehaviour
{
    /// <summary>
    /// A single delegate field, so assigning with = instead of += would replace other listeners;
    /// the transform passed lets the owner identify the segment by name.
    /// </summary>
    public UnityEngine.Events.UnityAction<Transform> onStoryEnd;
    public GameObject ui;
    /// <summary>
    /// Subclasses fill this in their own Start.
    /// </summary>
    protected string[] storySoundPath;

    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    /// <summary>
    /// 開始播故事
    /// </summary>
    public void Play()
    {
        ShowStory();

        PlayStory();
    }

    /// <summary>
    /// 結束故事
    /// </summary>
    public virtual void Stop()
    {
        gameObject.SetActive(false);
        ui.gameObject.SetActive(false);
        // Nulling here makes a timer still pending from PlayStory find no listener, if it checks
        // for null.
        onStoryEnd = null;
    }
    //-----------------------------------------------
    protected void ShowDialog(GameObject dialog)
    {
        dialog.SetActive(true);
    }
    protected void HideDialog(GameObject dialog)
    {
        dialog.SetActive(false);
    }
    //------------------------------------------
    protected virtual void ShowStory()
    {
        transform.position = new Vector3(0, 0, 0);
        Vector3 nowPos = ui.GetComponent<RectTransform>().position;
        // Only x of the ui is reset to 0; its world y is kept and z becomes 0.
        ui.GetComponent<RectTransform>().position = new Vector3(0, nowPos.y, 0);
    }

    protected virtual void PlayStory()
    {

    }
    public void OnSkip(Button btn)
    {
        InteractionUtile.instance.DisableButton(btn, -1);
        // Sends a skip to the same handler as a natural end, which stops this segment and starts
        // the next.
        onStoryEnd(transform);
    }
}
