/*
 * Builds audio asset paths by putting one of four folder prefixes (voice over, sounds, UI sounds,
 * background music) in front of a file name. Every public getter goes through GetMucisPath, which
 * by default strips the last extension through CutoffFileExtention. The array overloads first pick
 * one name at random with GetRandomFileName. Access goes through the lazily created Instance,
 * which holds no state of its own.
 */
using UnityEngine;

/// <summary>
/// 用于确定游戏里audio资源的路径
/// </summary>
public class AudioPathManager
{

    /// <summary>
    /// These prefixes are public and not readonly, so reassigning one changes the result of every
    /// later call that uses it.
    /// </summary>
    public static string VOICE_OVER_PATH = "Music/Vo/";
    public static string SOUND_PATH = "Music/Sounds/";
    public static string UI_SOUND_PATH = "Music/Sounds/UI/";
    public static string BG_MUSIC_PATH = "Music/Sounds/BG MUSIC/";

    private static AudioPathManager m_instance = null;
    /// <summary>
    /// Created on first access, with no locking.
    /// </summary>
    public static AudioPathManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new AudioPathManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Drops only the text after the last dot. For example, "Good job.mp3" splits into two parts
    /// and yields "Good job", "a.b.wav" yields "a.b", and a name with no dot (including "") is
    /// returned as it is.
    /// </summary>
    string CutoffFileExtention(string filename)
    {
        char[] separators = { '.' };
        string[] parts = filename.Split(separators);
        string path = string.Empty;
        if (parts.Length >= 2)
        {
            // Rejoins every part except the last two with their dots, and then appends the
            // second-to-last part without a trailing dot.
            for (int i = 0; i < parts.Length - 2; i++)
            {
                path += parts[i] + ".";
            }
            path += parts[parts.Length - 2];
        }
        else
        {
            path = filename;
        }
        return path;
    }

    string GetRandomFileName(string[] filenames)
    {
        // The int overload of Random.Range excludes its upper bound, so indices 0 to Length-1 are
        // equally likely. An empty array still yields index 0, and indexing it throws.
        int i = Random.Range(0, filenames.Length);
        return filenames[i];
    }

    string GetMucisPath(string filename, string dir, bool ignoreExtention = true)
    {
        // With ignoreExtention false, the name is kept whole; for example, "Great choice.mp3"
        // under SOUND_PATH becomes "Music/Sounds/Great choice.mp3".
        if (ignoreExtention)
        {
            return dir + CutoffFileExtention(filename);
        }
        return dir + filename;
    }

    /// <summary>
    /// 得到 vocie over 音频的播放路径 忽略文件扩展名 
    /// </summary>
    /// <returns>The vocie over path.</returns>
    /// <param name="filename">voice over 文件名</param>
    public string GetVoiceOverPath(string filename, bool ignoreExtention = true)
    {
        return GetMucisPath(filename, VOICE_OVER_PATH, ignoreExtention);
    }

    /// <summary>
    /// A new random pick is made on each call, so repeated calls can return different clips.
    /// </summary>
    public string GetVoiceOverPath(string[] filenames, bool ignoreExtention = true)
    {
        return GetMucisPath(GetRandomFileName(filenames), VOICE_OVER_PATH, ignoreExtention);
    }

    public string GetSoundPath(string filename, bool ignoreExtention = true)
    {
        return GetMucisPath(filename, SOUND_PATH, ignoreExtention);
    }

    public string GetUISoundPath(string filename, bool ignoreExtention = true)
    {
        return GetMucisPath(filename, UI_SOUND_PATH, ignoreExtention);
    }

    public string GetSoundPath(string[] filenames, bool ignoreExtention = true)
    {
        return GetMucisPath(GetRandomFileName(filenames), SOUND_PATH, ignoreExtention);
    }

    public string GetBGMusicPath(string filename, bool ignoreExtention = true)
    {
        return GetMucisPath(filename, BG_MUSIC_PATH, ignoreExtention);
    }

    public string GetBGMusicPath(string[] filenames, bool ignoreExtention = true)
    {
        return GetMucisPath(GetRandomFileName(filenames), BG_MUSIC_PATH, ignoreExtention);
    }
}
