/*
 * Holds app-wide state for the process through a singleton created on first use: in-memory
 * dressup, graffiti and makeup selections, a star counter and capture settings. It also builds
 * file paths under a save root that depends on the platform, which is the project folder in the
 * editor and the persistent data path on devices. Small records are kept in PlayerPrefs. Photos
 * and new faces are saved into fixed-size rings of numbered slots whose last-used index lives in
 * PlayerPrefs, so the save-path methods advance a ring and the listing methods walk it newest
 * first. Surprise unlock progress, the surprise effect layout and the flashlight mode are also
 * read and written through PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameData
{
    public static bool enableLock = true;

    private static GameData inst;

    // Dressup
    public ItemType itemType;
    public ItemType subItemType;

    /// <summary>
    /// PlayerPrefs key holding the slot number of the last photo path handed out. When the key is
    /// absent it reads as -1, so the first photo goes to slot 0.
    /// </summary>
    private static string kPhotoSavedIndexKey = "PhotoSavedIndexKey";
    private static string kNewFaceSavedIndexKey = "NewFaceSavedIndexKey";
    private static string kPhotoSaveNamePre = "Photo";
    private static string kNewFaceSaveNamePre = "NewFace";
    private static string kNewEyeSaveNamePre = "NewEye";
    private static string kNewEarSaveNamePre = "NewEar";
    private static string kNewNoseSaveNamePre = "NewNose";
    private static string kNewFaceIconSaveNamePre = "NewFaceIcon";
    private static string kSuprisePhotoSaveNamePre = "SuprisePhoto";
    private static string kSupriseHeadSaveNamePre = "SupriseHead";
    private static string kPhotoSaveNameExt = ".png";
    /// <summary>
    /// Ring sizes: photos reuse slots 0 to 9 and new faces reuse slots 0 to 4, so the eleventh
    /// photo path points at Photo0 again.
    /// </summary>
    private static int kMaxPhoto = 10;
    private static int kMaxNewFace = 5;

    public static int supriseEditIndex = 0;
    public static byte[] shareImgBytes;

    public Texture2D capturedTexture;
    public bool isCapturedVideo = false;
    public bool soundOn = true;
	public string hairStyle = "1";
    public float videoSeconds = 5.5f;
    /// <summary>
    /// Read from Screen once, when the singleton is constructed, so later resolution changes are
    /// not reflected here.
    /// </summary>
    public OpenCVForUnity.Size frameSize = new OpenCVForUnity.Size(Screen.width, Screen.height);

    public Vector2 designSize = new Vector2(768, 1136);

    /// <summary>
    /// Video frames are a third of frameSize in each dimension; a 1080 by 1920 screen gives 360 by
    /// 640.
    /// </summary>
    public OpenCVForUnity.Size videoFrameSize
    {
        get
        {
            return new OpenCVForUnity.Size(frameSize.width / 3.0f, frameSize.height / 3.0f);
        }
    }

    /// <summary>
    /// Creates the single GameData on the first read and returns the same object afterwards. The
    /// constructor is private, so this is the only way to obtain one.
    /// </summary>
    public static GameData instance
    {
        get
        {
            if (inst == null)
            {
                inst = new GameData();
            }

            return inst;
        }
    }

    private int starCounter;

    public string aerosolPath;
    public int currentNewFaceFilterIndex;
    public int currentSurpriseFaceIndex;
    public string selectedCustomHeadPath;
    public Sprite selectedCustomHead;

    public int[] danceList;

    private GameData()
    {
        videoName = "tmp";
        surpriseUnlockKey = "SurpriseUnlockKey";
        maxSurpriseIndex = 7;
        surpriseIndexKey = "SurpriseIndexKey";
    }

    private int getPhotoSavedIndex()
    {
        // Returns -1 when nothing has been saved yet, which callers turn into slot 0 by adding one
        // and wrapping.
        int idx = PlayerPrefs.GetInt(kPhotoSavedIndexKey, -1);
        Debug.Log("getPhotoSavedIndex.photoIndex: " + idx);
        return idx;
    }

    private int getNewFaceSavedIndex()
    {
        int idx = PlayerPrefs.GetInt(kNewFaceSavedIndexKey, -1);
        Debug.Log("getNewFaceSavedIndex.newFaceIndex: " + idx);
        return idx;
    }

    public string getPhotoSaveDir()
    {
        string dir = "";
        // In the editor the root is the project folder, found by cutting the trailing Assets
        // folder name off dataPath. On devices it is the writable persistent data path. The path
        // builders below make the same choice.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            dir = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length) + "/";
        }
        else
        {
            dir = Application.persistentDataPath + "/";
        }
        return dir;
    }

    public string getGraffitiSavePath()
    {
        string path = "";
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            path = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length) + "/Graffiti.png";
        }
        else
        {
            path = Application.persistentDataPath + "/Graffiti.png";
        }
        return path;
    }

    public string getVideoSaveDir()
    {
        string dir = "";
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            dir = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length) + "/Video/";
        }
        else
        {
            dir = Application.persistentDataPath + "/Video/";
        }

        return dir;
    }

	public string getVideoSaveDir(int index)
	{
		string dir = "";
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			dir = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length) + "/Video" + index + "/";
		}
		else
		{
			dir = Application.persistentDataPath + "/Video" + index + "/";
		}
		return dir;
	}

    public string getVideoDecorationSaveDir()
    {
        string dir = "";
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            dir = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length) + "/VideoDeco/";
        }
        else
        {
            dir = Application.persistentDataPath + "/VideoDeco/";
        }

        return dir;
    }

    /// <summary>
    /// Base name shared by the video path getters. It stays "tmp" until generateVideoName replaces
    /// it.
    /// </summary>
    private string videoName;

    public string generateVideoName()
    {
        // The timestamp text follows the current culture's format. Colons, slashes and spaces are
        // turned into underscores so the text can be used as a file name.
        videoName = System.DateTime.Now.ToString();
        Debug.Log("videoName: " + videoName);
        videoName = videoName.Replace(":", "_");
        videoName = videoName.Replace("/", "_");
        videoName = videoName.Replace(" ", "_");
        Debug.Log("videoName2: " + videoName);
        return videoName;
    }

    public string getVideoName()
    {
        return videoName;
    }

	/// <summary>
	/// Always gives the .avi path, whereas getVideoSavePath switches to .mp4 on iOS and Android.
	/// </summary>
	public string getOriVideoSavePath()
	{
		return GameData.instance.getVideoSaveDir() + getVideoName() + ".avi";
	}

    public string getVideoSavePath()
    {
        string path = string.Empty;
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            path = GameData.instance.getVideoSaveDir() + getVideoName() + ".mp4";
        }
        else
        {
			path = GameData.instance.getVideoSaveDir() + getVideoName() + ".avi";
        }
        return path;
    }

    public NewFacePath getNewFaceSavePath(int filterIndex)
    {
        // Advances the new-face ring. With a last index of 4 and five slots, (4 + 1) % 5 gives
        // slot 0, and that slot's five files get new paths at the same names.
        int idx = (getNewFaceSavedIndex() + 1) % kMaxNewFace;
        string earName = kNewEarSaveNamePre + idx + kPhotoSaveNameExt;
        string eyeName = kNewEyeSaveNamePre + idx + kPhotoSaveNameExt;
        string faceName = kNewFaceSaveNamePre + idx + kPhotoSaveNameExt;
        string noseName = kNewNoseSaveNamePre + idx + kPhotoSaveNameExt;
        string iconName = kNewFaceIconSaveNamePre + idx + kPhotoSaveNameExt;
		NewFacePath path = new NewFacePath();
        path.ear = getPhotoSaveDir() + earName;
        path.eye = getPhotoSaveDir() + eyeName;
        path.face = getPhotoSaveDir() + faceName;
        path.nose = getPhotoSaveDir() + noseName;
		path.faceIcon = getPhotoSaveDir() + iconName;
		path.typeIndex = filterIndex;
		// Records which filter produced this slot under NewFace plus the slot number;
		// listAllNewFace reads it back as typeIndex.
		PlayerPrefs.SetInt(kNewFaceSaveNamePre + idx, filterIndex);
        Debug.Log("getNewFaceSavePath.newFacePath: " + path);
        // The slot is committed as soon as the paths are handed out, whether or not the caller
        // writes the images.
        PlayerPrefs.SetInt(kNewFaceSavedIndexKey, idx);
        return path;
    }

    public string getPhotoSavePath()
    {
        // Each call claims the next slot and stores it, so from index 9 the next path is
        // Photo0.png. Calling this without saving a file still moves the ring forward.
        int idx = (getPhotoSavedIndex() + 1) % kMaxPhoto;
        string name = kPhotoSaveNamePre + idx + kPhotoSaveNameExt;
        Debug.Log("getNextPhotoSaveName.photoName: " + name);
        PlayerPrefs.SetInt(kPhotoSavedIndexKey, idx);
        return getPhotoSaveDir() + name;
    }

    public string getPhotoSaveToSharePath()
    {
        return getPhotoSaveDir() + "toShare.png";
    }

    public string getSuprisePhotoSavePath(int supriseIndex)
    {
        // Surprise photos and heads are keyed only by the given index, outside the photo ring, so
        // the same index always maps to the same file.
        string name = kSuprisePhotoSaveNamePre + supriseIndex + kPhotoSaveNameExt;
        Debug.Log("getSuprisePhotoSavePath.photoName: " + name);
        return getPhotoSaveDir() + name;
    }

    public string getSupriseHeadSavePath(int supriseIndex)
    {
        string name = kSupriseHeadSaveNamePre + supriseIndex + kPhotoSaveNameExt;
        Debug.Log("getSupriseHeadSavePath.photoName: " + name);
        return getPhotoSaveDir() + name;
    }

    private static string supriseHeadPosKey = "SupriseHeadPos";
    private static string supriseHeadScaleKey = "SupriseHeadScale";
    private static string supriseHeadRotateKey = "SupriseHeadRotate";
    private static string supriseHeadPathKey = "SupriseHeadPath";
    private static string supriseEffectPathKey = "SupriseEffectPath";
    private static string supriseOriEffectPathKey = "SupriseOriEffectPath";

    public void setSupriseEffectInfo(SupriseEffectInfo info, int index)
    {
        Debug.Log("setSupriseEffectInfo.pos: " + info.pos.ToString());
        // Vectors are stored as their ToString text and parsed back by Vector3FromString when
        // getSupriseEffectInfo runs.
        PlayerPrefs.SetString(supriseHeadPosKey, info.pos.ToString());
        PlayerPrefs.SetString(supriseHeadScaleKey, info.scale.ToString());
        PlayerPrefs.SetString(supriseHeadRotateKey, info.rotate.ToString());
        PlayerPrefs.SetString(supriseHeadPathKey, info.customHeadPath);
        PlayerPrefs.SetString(supriseEffectPathKey, info.effectPath);
        PlayerPrefs.SetString(supriseOriEffectPathKey, info.oriEffectPath);
        Debug.Log("setSupriseEffectInfo.customHeadPath: " + info.customHeadPath);
    }

    private Vector3 Vector3FromString(string vector3string)
    {
        Debug.Log("Vector3FromString.vector3string: " + vector3string);
        // Expects the "(x, y, z)" text written by setSupriseEffectInfo. Brackets and spaces are
        // stripped and the rest is split on commas, so "(1.5, 2.0, 0.0)" becomes 1.5, 2 and 0. An
        // empty string, which PlayerPrefs returns for a missing key, yields the zero vector.
        if (vector3string.Length > 0)
        {
            vector3string = vector3string.Replace("(", string.Empty);
            vector3string = vector3string.Replace(")", string.Empty);
            vector3string = vector3string.Replace(" ", string.Empty);
            string[] temp = vector3string.Split(new char[1 ] {','});

            float x = float.Parse(temp[0]);
            float y = float.Parse(temp[1]);
            float z = float.Parse(temp[2]);
            return new Vector3(x, y, z);
        }
        else
        {
            return new Vector3(0, 0, 0);
        }
    }

    public SupriseEffectInfo getSupriseEffectInfo(int index)
    {
        SupriseEffectInfo info = new SupriseEffectInfo();
        info.pos = Vector3FromString(PlayerPrefs.GetString(supriseHeadPosKey));
        Debug.Log("getSupriseEffectInfo.pos: " + info.pos.ToString());
        info.scale = Vector3FromString(PlayerPrefs.GetString(supriseHeadScaleKey));
        info.rotate = Vector3FromString(PlayerPrefs.GetString(supriseHeadRotateKey));
        info.customHeadPath = PlayerPrefs.GetString(supriseHeadPathKey);
        info.effectPath = PlayerPrefs.GetString(supriseEffectPathKey);
        info.oriEffectPath = PlayerPrefs.GetString(supriseOriEffectPathKey);
        Debug.Log("getSupriseEffectInfo.customHeadPath: " + info.customHeadPath);
        return info;
    }

	public bool recording;

    private string surpriseUnlockKey = "SurpriseUnlockKey";
    public int maxSurpriseIndex = 7;

    public bool isSupriseUnlocked(int index)
    {
        // Each surprise index has its own key, the key text followed by the number. A missing key
        // reads as 0, so no surprise counts as unlocked until unlockSuprise stores 1.
        return PlayerPrefs.GetInt(surpriseUnlockKey + index) == 1;
    }

    public void unlockSuprise(int index)
    {
        PlayerPrefs.SetInt(surpriseUnlockKey + index, 1);
    }

    private string surpriseIndexKey = "SurpriseIndexKey";

    public int getSurpriseIndex()
    {
        return PlayerPrefs.GetInt(surpriseIndexKey, 0);
    }

    public void setSurpriseIndex(int index)
    {
        // Clamps the value to maxSurpriseIndex, so asking for 9 stores 7. Lower values, including
        // negative ones, are stored unchanged.
        if (index > maxSurpriseIndex)
        {
            index = maxSurpriseIndex;
        }
        PlayerPrefs.SetInt(surpriseIndexKey, index);
    }

    public bool unlockedAllSurprise()
    {
        // True once the stored index reaches maxSurpriseIndex, which setSurpriseIndex never stores
        // a value above.
        return (getSurpriseIndex() >= maxSurpriseIndex);
    }

    public List<string> listAllPhoto()
    {
        List<string> photoList = new List<string>();
        int currentPhotoIdx = getPhotoSavedIndex();
        // Lists existing photos newest first. With a last index of 3 the order is slots 3, 2, 1
        // and 0, then 9 down to 4. With no saved index (-1) the first loop is skipped and the
        // second checks slots 9 to 0. Slots whose file is missing are left out.
        for (int i = currentPhotoIdx; i >= 0; i--)
        {
            string photoPath = getPhotoSaveDir() + kPhotoSaveNamePre + i + kPhotoSaveNameExt;
            if (File.Exists(photoPath))
            {
                photoList.Add(photoPath);
            }
        }
        for (int i = kMaxPhoto - 1; i > currentPhotoIdx; i--)
        {
            string photoPath = getPhotoSaveDir() + kPhotoSaveNamePre + i + kPhotoSaveNameExt;
            if (File.Exists(photoPath))
            {
                photoList.Add(photoPath);
            }
        }
        return photoList;
    }

    public List<NewFacePath> listAllNewFace()
    {
        List<NewFacePath> photoList = new List<NewFacePath>();
        int currentPhotoIdx = getNewFaceSavedIndex();
        // Walks the five new-face slots newest first, in the same way as listAllPhoto. The filter
        // index comes from the key set in getNewFaceSavePath and reads 0 when that key is missing.
        for (int i = currentPhotoIdx; i >= 0; i--)
        {
            string iconName = kNewFaceIconSaveNamePre + i + kPhotoSaveNameExt;
            string earName = kNewEarSaveNamePre + i + kPhotoSaveNameExt;
            string eyeName = kNewEyeSaveNamePre + i + kPhotoSaveNameExt;
            string faceName = kNewFaceSaveNamePre + i + kPhotoSaveNameExt;
            string noseName = kNewNoseSaveNamePre + i + kPhotoSaveNameExt;
			NewFacePath path;
			path.faceIcon = getPhotoSaveDir() + iconName;
			path.ear = getPhotoSaveDir() + earName;
			path.eye = getPhotoSaveDir() + eyeName;
			path.face = getPhotoSaveDir() + faceName;
			path.nose = getPhotoSaveDir() + noseName;
			path.typeIndex = PlayerPrefs.GetInt(kNewFaceSaveNamePre + i);
            // In this newer part of the ring, a slot is kept when its icon file exists.
            if (File.Exists(path.faceIcon))
            {
                photoList.Add(path);
            }
        }
        for (int i = kMaxNewFace - 1; i > currentPhotoIdx; i--)
        {
            string iconName = kNewFaceIconSaveNamePre + i + kPhotoSaveNameExt;
            string earName = kNewEarSaveNamePre + i + kPhotoSaveNameExt;
            string eyeName = kNewEyeSaveNamePre + i + kPhotoSaveNameExt;
            string faceName = kNewFaceSaveNamePre + i + kPhotoSaveNameExt;
            string noseName = kNewNoseSaveNamePre + i + kPhotoSaveNameExt;
			NewFacePath path;
			path.faceIcon = getPhotoSaveDir() + iconName;
			path.ear = getPhotoSaveDir() + earName;
			path.eye = getPhotoSaveDir() + eyeName;
			path.face = getPhotoSaveDir() + faceName;
			path.nose = getPhotoSaveDir() + noseName;
			path.typeIndex = PlayerPrefs.GetInt(kNewFaceSaveNamePre + i);
			// In the older part of the ring, a slot is kept when its face file exists.
			if (File.Exists(path.face))
            {
                photoList.Add(path);
            }
        }
        return photoList;
    }

    public enum FlashlightState : int
	{
		eOff	=	0,
		eOn		=	1,
		eAuto	=	2
	}

	/// <summary>
	/// Shared by the boolean accessors and the enum accessors below. eOn is stored as 1, which
	/// flashLightOpened reports as true, while eAuto is stored as 2 and reads as false there.
	/// </summary>
	private const string flashLightOpenedKey = "FlashLightOpendKey";

	public bool flashLightOpened()
	{
		return PlayerPrefs.GetInt(flashLightOpenedKey) == 1;
	}

	public void setFlashLightOpened(bool opened)
	{
        if (opened)
		{
			PlayerPrefs.SetInt(flashLightOpenedKey, 1);
		}
        else
		{
			PlayerPrefs.SetInt(flashLightOpenedKey, 0);
		}
	}

	public GameData.FlashlightState getFlashLightState()
	{
		return (FlashlightState)PlayerPrefs.GetInt(flashLightOpenedKey, 0);
	}

	public void setFlashLightState(GameData.FlashlightState state)
	{
		PlayerPrefs.SetInt(flashLightOpenedKey, (int)state);
	}

    public string StreamingAssetsPath()
    {
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
			// Returns a URL for reading streaming assets: a file URL in the editor and on iOS, a
			// jar URL inside the APK on Android, and an empty string on any other platform.
			url = "file:///" + "" + Application.dataPath + "/StreamingAssets";
        }
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = "file:///" + "" + Application.dataPath + "/Raw";
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			url = "jar:file://" + Application.dataPath + "!/assets";
		}
		return url;
    }

	private Dictionary<string, int> graffitiData = new Dictionary<string, int>();

	/// <summary>
	/// Returns the dictionary object itself, not a copy, so changes made by the caller alter the
	/// stored selection.
	/// </summary>
	public Dictionary<string, int> GetGraffitiData()
	{
  		return graffitiData;
	}

	public void SetGraffiti(string depart, int idx)
	{
		// Adds a new entry or overwrites the existing one, so each depart key holds only its
		// latest index. SetDressup and SetMakeup follow the same rule.
		if (graffitiData.ContainsKey(depart))
		{
			graffitiData[depart] = idx;
		}
		else
		{
            instance.graffitiData.Add(depart, idx);
		}
	}

	public void ResetGraffiti()
	{
		graffitiData.Clear();
	}

	private Dictionary<string, int> dressupData = new Dictionary<string, int>();

	public Dictionary<string, int> GetDressupData()
	{
		return dressupData;
	}

	public void SetDressup(string depart, int idx)
	{
		if (dressupData.ContainsKey(depart))
		{
			dressupData[depart] = idx;
		}
		else
		{
            instance.dressupData.Add(depart, idx);
		}
	}

	public void ResetDressup()
	{
		dressupData.Clear();
	}

    private Dictionary<string, int> makeupData = new Dictionary<string, int>();

    public void SetMakeup(string depart, int idx)
    {
        if (makeupData.ContainsKey(depart))
        {
            makeupData[depart] = idx;
        }
        else
        {
            makeupData.Add(depart, idx);
        }
    }

    public Dictionary<string, int> GetMakeupData()
    {
        return makeupData;
    }

    public void ResetMakeup()
    {
        makeupData.Clear();
    }

	/// <summary>
	/// A flag on its own; AddStar does not consult it.
	/// </summary>
	private bool enableStar;

	public void EnableStar()
	{
		enableStar = true;
	}

	public void DisableStar()
	{
		enableStar = false;
	}

	public bool ShouleAddStar()
	{
        return enableStar;
	}

	public int AddStar(int star = 1)
	{
		// By default this adds one star. With unlockStarNumber at 3, three default calls after
		// ResetStar make MatchUnlocked true.
		starCounter += star;
		return starCounter;
	}

	public int GetStar()
	{
		return starCounter;
	}

	public void ResetStar()
	{
		starCounter = 0;
	}

    public const int unlockStarNumber = 3;

	public bool MatchUnlocked()
	{
		return starCounter >= unlockStarNumber;
	}
}
