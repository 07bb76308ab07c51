/*
 * Lazily created singleton that keeps progress and unlock state in PlayerPrefs. Level progress is
 * two ints: CurrentLv, mirrored in the static currentLv, and UnlockMapLevel, which only rises
 * except on reset. Purchase flags are 0/1 ints, and every unlock check returns true when
 * full_version is 1. Video unlocks store DateTime.Now ticks as a string under the item id and
 * count for 24 hours. It also keeps a rate-us flag and a level-completion counter.
 */
using UnityEngine;

public class UnlockManager
{
    static UnlockManager m_instance;
    public const string Level1 = "Level1";
    public const string Level2 = "Level2";
    public const string Level3 = "Level3";
    public const string Level4 = "Level4";
    public const string Level5 = "Level5";
    public const string Level6 = "Level6";

    public static string downloadLink = "";
    /// <summary>
    /// Lives in memory until SaveCurrentlv writes it; Init loads it, defaulting to 1.
    /// </summary>
    public static int currentLv = 1;

    /// <summary>
    /// full_version, all_content and all_level double as PlayerPrefs keys, where 1 means owned.
    /// </summary>
    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";
    public static string no_ads = "no_ads";

    public static UnlockManager instance
    {
        // Created on first access; the class holds no per-instance data, so everything lives in
        // PlayerPrefs and static fields.
        get { if (m_instance == null){ m_instance = new UnlockManager(); } return m_instance; }
    }

    public void Init()
    {
        // Until this runs, currentLv keeps its initial value of 1 whatever was saved.
        UnlockManager.currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", UnlockManager.currentLv);
        PlayerPrefs.Save();
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }
    /// <summary>
    /// 解锁关卡
    /// </summary>
    /// <param name="value"></param>
    public void SetMapLevel(int value)
    {
        // Only raises the stored level: with 3 stored, a value of 2 leaves 3, while 5 writes 5.
        if(GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 重置游戏
    /// </summary>
    public void ResetMapLevel()
    {
        // Only level progress is reset; purchase flags, video unlock times, the rate-us flag and
        // the completion count are left as they are.
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        // The current level is reset to 1 first, so the stored CurrentLv is 1 as well.
        UnlockManager.currentLv = 1;
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取全版本解锁状况
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockFullVersion()
    {
        // Also true when all three separate purchases are held: all_content, all_level and ad
        // removal as reported by PluginManager.
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        else if (PlayerPrefs.GetInt(all_content, 0) == 1 && PlayerPrefs.GetInt(all_level, 0) == 1 && PluginManager.Instance.IsAdRemovedByIAP)
            return true;
        return false;
    }
    /// <summary>
    /// 保存全版本解锁状况
    /// </summary>
    /// <returns></returns>
    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取全关卡解锁状况
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockAllContent()
    {
        // full_version counts as owning all_content; GetUnlockAllLevel below treats all_level the
        // same way.
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        else if (PlayerPrefs.GetInt(all_content, 0) == 1)
            return true;
        return false;
    }
    /// <summary>
    /// 保存全关卡解锁状况
    /// </summary>
    /// <returns></returns>
    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取创意内容解锁状态
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockAllLevel()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        else if (PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;
        return false;
    }
    /// <summary>
    /// 保存创意内容解锁状态
    /// </summary>
    /// <returns></returns>
    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取地图场景物体的解锁状态
    /// </summary>
    /// <returns></returns>
    public bool GetMapSceneUnlockStatus(string id)
    {
        // A map object is unlocked by the full version, by all_level, or by its own id key holding
        // a positive int.
        if (GetUnlockFullVersion())
            return true;

        // 完整创意物体解锁其他物体也解锁
        if (GetUnlockAllLevel())
            return true;

        if (PlayerPrefs.GetInt(id, 0) > 0)
            return true;
        return false;
    }
    /// <summary>
    /// 保存地图场景物体的解锁状态
    /// </summary>
    /// <returns></returns>
    public void SaveMapSceneUnlocked(string id)
    {
        // Stored as int 1, which GetMapSceneUnlockStatus reads as greater than 0.
        PlayerPrefs.SetInt(id, 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取侧边按钮解锁状态
    /// </summary>
    /// <returns></returns>
    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        // 完整版物体全解锁
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        // 完整道具解锁道具
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
            return true;
        // 完整创意解锁创意
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;

        // Saved ticks are only consulted for Video buttons, so an unlock time saved for an Iap
        // button has no effect here.
        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
        {
            // long.Parse throws FormatException if the stored value is not a digit string.
            long lastTicks = long.Parse(PlayerPrefs.GetString(icon.id));
            // Ticks are 100 ns, so ×1e-7 gives seconds and /3600 gives hours; an unlock 20 hours
            // old passes and one 25 hours old fails, and a saved time later than now also passes.
            if ((System.DateTime.Now.Ticks - lastTicks) * 0.0000001f / 3600 < 24)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 获取侧边按钮解锁状态
    /// </summary>
    /// <returns></returns>
    public bool GetSpriteUnlockStatus(SpriteTouchLock icon)
    {
        // 完整版物体全解锁
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        // 完整道具解锁道具
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
            return true;
        // 完整创意解锁创意
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;
            
        // Same rules as GetSideIconUnlockStatus, applied to SpriteTouchLock's fields.
        if (icon.lockType == SpriteTouchLock.LockType.Video && !string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
        {
            long lastTicks = long.Parse(PlayerPrefs.GetString(icon.id));
            if ((System.DateTime.Now.Ticks - lastTicks) * 0.0000001f / 3600 < 24)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 保存侧边按钮解锁状态
    /// </summary>
    /// <returns></returns>
    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            // The current local time as ticks starts the 24-hour window the status checks read.
            PlayerPrefs.SetString(icon.id, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 保存侧边按钮解锁状态
    /// </summary>
    /// <returns></returns>
    public void SaveSpriteIconUnlock(SpriteTouchLock icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 保存侧边按钮解锁状态
    /// </summary>
    /// <returns></returns>
    public void SaveById(string id)
    {
        // Same tick format, for callers that only have an id.
        if (!string.IsNullOrEmpty(id))
        {
            PlayerPrefs.SetString(id, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    #region Tools
    /// <summary>
    /// 获取道具解锁状况
    /// </summary>
    /// <returns></returns>
    public bool GetToolUnlockStatus(BaseTool icon)
    {
        // 完整版物体全解锁
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        // 完整创意解锁创意
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;

        // Unlike the icon checks, all_level alone unlocks every tool regardless of shop type, and
        // all_content is not consulted.
        if (icon.lockType == BaseTool.LockType.Video && !string.IsNullOrEmpty(icon.id) && PlayerPrefs.HasKey(icon.id))
        {
            long lastTicks = long.Parse(PlayerPrefs.GetString(icon.id));
            if ((System.DateTime.Now.Ticks - lastTicks) * 0.0000001f / 3600 < 24)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 保存道具解锁状况
    /// </summary>
    /// <returns></returns>
    public void SaveToolUnlock(BaseTool icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            // Saves the same tick format that GetToolUnlockStatus reads for Video tools.
            PlayerPrefs.SetString(icon.id, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }
    #endregion

    #region Rate Us
    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        // Any stored value other than 1 counts as not rated.
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }
    #endregion

    #region LevelCompleteCount
    public void SaveLvCompleteCount()
    {
        // Increments the stored count; a missing key reads as 0, so the first call writes 1.
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }
    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }
    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count", 0);
    }
    #endregion
}
