/*
 * Holds cross-scene state in a plain class rather than a component, so it is not tied to any scene
 * object. It offers a lazily created single instance, a few flags shared between scenes, and the
 * string names of events sent through Messenger.
 */
using UnityEngine;

/*	非MonoBehaviour跨场景——全局管理类
 * 
 */

public class GameManager {
    private static GameManager m_Instance;
    public GameObject savedBoy;
    public bool isChangeCloth;//是否为换装；
    public bool isUiChangeCloth;
    public bool unlockStory;

    //ui元素产生事件
    public const string EVENT_UNLOCK_CONTENT = "EVENT_UNLOCK_CONTENT";
    public const string EVENT_UNLOCK_LEVEL = "EVENT_UNLOCK_LEVEL";
    public const string EVENT_UNLOCK_CARACTERS = "EVENT_UNLOCK_CARACTERS";

    public const string EVENT_UIEVENT_SET_PROGRESS = "EVENT_UIEVENT_SET_PROGRESS";
    public const string EVENT_UIEVENT_GIVE_PROGRESS = "EVENT_UIEVENT_GIVE_PROGRESS";
    public const string EVENT_UIEVENT_PAINTER_PROGRESS = "EVENT_UIEVENT_PAINTER_PROGRESS";
    public const string EVENT_UIEVENT_BEGIN_PROGRESS = "EVENT_UIEVENT_BEGIN_PROGRESS";
    public const string EVENT_UIEVENT_END_PROGRESS = "EVENT_UIEVENT_END_PROGRESS";
    public const string EVENT_UIEVENT_OVER_PROGRESS = "EVENT_UIEVENT_OVER_PROGRESS";
    /// <summary>
    /// Dispatched by ConfirmPopUpController.Show each time a confirmation popup opens.
    /// </summary>
    public const string EVENT_POPUP = "EVENT_POPUP";

    public const string CAMERA_ABOUT = "CAMERA_ABOUT";
    public const string CAMERA_START = "CAMERA_START";
    public const string CAMERA_END = "CAMERA_END";
    public const string BEACH_WIPE_ABOUT = "BEACH_WIPE_ABOUT";

    public const string UPDATE_ROLEINFO = "UPDATE_ROLEINFO";
    public const string UPDATE_ROLEIMG = "UPDATE_ROLEIMG";
    public const string UPDATE_COUNTRY = "UPDATE_COUNTRY";
    public const string UPDATE_NAME = "UPDATE_NAME";
    public const string LV_FINISH = "LV_FINISH";
    public const string MAP_WINDOW_OPEN = "MAP_WINDOW_OPEN";
    public const string MAP_WINDOW_CLOSE = "MAP_WINDOW_CLOSE";
    public const string MAP_RANKING_AFTER = "MAP_RANKING_AFTER";
    public const string SAVE_LOADING = "SAVE_LOADING";
    public const string START_GAME = "START_GAME";
    public float saveValue = 0;

    /// <summary>
    /// Shared input switches that start out true.
    /// </summary>
    public bool canClick = true;
    public bool canDrag = true;


    /// <summary>
    /// Created on first access; nothing here clears m_Instance, so the same object lives for the
    /// rest of the run.
    /// </summary>
    public static GameManager Instance{
        get{
            if (m_Instance == null) {
                m_Instance = new GameManager();
            }
            return m_Instance;
        }        
    }

    /// <summary>
    /// Only the "rateUs" preference is reset here, to 0; the flags on this object keep their
    /// values.
    /// </summary>
    public void ResetAll(){

        PlayerPrefs.SetInt("rateUs", 0);
    }
}
