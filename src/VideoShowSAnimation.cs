/*
 * Plays back two saved recordings, each a folder of numbered JPG frames, in one of two UI images.
 * It also shows, hides and deletes them. LoadSpr counts the frames and sets a thumbnail for each
 * slot with more than 10. PlayVideo1 or PlayVideo2 choose the folder, frame count and target
 * image. FixedUpdate then loads one frame from disk at a time until Over resets the idle state.
 * Play and delete buttons are toggled so that only recordings the list shows can start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;

public class VideoShowSAnimation : MonoBehaviour
{
    //序列帧数量
    public long FrameCount = 0;
    //当前播放的帧
    private int mCurFrame = 0;
    //时间间隔
    private float mDelta = 0;
    //精灵集合
    private List<Sprite> m_SpriteFrames;
    //播放展现
    private Image ImageSource;
    //播放状态
    public bool IsPlaying = false;
    /// <summary>
    /// Counters for BeginLoadSpr's sequential load; it reads frames m_sprCur up to m_sprCount - 1.
    /// </summary>
    long m_sprCount = 0;
    long m_sprCur = 0;
    private List<Sprite> m_saveVideo1;
    private List<Sprite> m_saveVideo2;

    /// <summary>
    /// Slot folders, set in Awake: beside the Assets folder in the editor, under persistentDataPath
    /// elsewhere.
    /// </summary>
    string SAVEMOVIE1PATH = "";
    string SAVEMOVIE2PATH = "";
    public Button playBtn1;
    public Button playBtn2;
    public Button deleteBtn1;
    public Button deleteBtn2;
    public Image img1;
    public Image img2;
    public Sprite oldSpr;
    private Sprite m_img1Spr;
    private Sprite m_img2Spr;
    void Awake()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||Application.platform==RuntimePlatform.OSXEditor)
        {
            // Cutting six characters from dataPath drops the trailing "Assets", leaving the
            // project folder.
            SAVEMOVIE1PATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "Video0";
            SAVEMOVIE2PATH = Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "Video1";
        }
        else 
        {
            SAVEMOVIE1PATH = Application.persistentDataPath + "/Video0";
            SAVEMOVIE2PATH = Application.persistentDataPath + "/Video1";
        }

        LoadSpr();
    }
    void Start()
    {
        IsPlaying = false;
    }
    Sprite m_tempSpr;
    /// <summary>
    /// Loads frame idx of the current slot into ImageSource and destroys the sprite shown before
    /// it. The size is 0.8 of half the screen, scaled to an 1136×768 reference. For example, on
    /// 750×1334 (ratio 1.78, above 1136/768 ≈ 1.48) the factor is 1136/1334 ≈ 0.85, giving about
    /// 255×454. On 1024×768 (ratio 0.75) it is 768/1024 = 0.75, giving about 307×230.
    /// </summary>
    void SetSprite(int idx)
    {
        LoadOrReplaceTex(playPath + "/" + idx + ".jpg", (sr) =>
        {
            if (m_tempSpr!=null)
            {
                GameObject.DestroyObject(m_tempSpr);
                m_tempSpr = null;
            }
            m_tempSpr = sr;
            ImageSource.sprite = sr;
            float heightT = (float)1136 / Screen.height;
            float widthT = (float)1136 / Screen.height;
            float iphoneMaxScale = 1136f / 768f;
            float egScale = (float)Screen.height / (float)Screen.width;
            if (egScale < iphoneMaxScale)
            {
                heightT = (float)768 / Screen.width;
                widthT = (float)768 / Screen.width;
            }
            ImageSource.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * widthT / 2f * 0.8f, Screen.height * heightT / 2f * 0.8f);
        });
    }

    public void Play() 
    {
        IsPlaying = true;
    }


    /// <summary>
    /// Advances once the accumulated step time passes 0.1 s; the excess is dropped when the timer
    /// resets. Frames are counted up before loading, so playback shows frames 1 to FrameCount - 1
    /// and then calls Over. With 12 frames, it shows 1–11.
    /// </summary>
    void FixedUpdate()
    {
        if (!IsPlaying||FrameCount==0)
        {

            return;
        }
        mDelta = mDelta + Time.deltaTime;
        if (mDelta > 0.1f)
        {
            mDelta = 0;
            ++mCurFrame;
            if (mCurFrame >= FrameCount)
            {
                IsPlaying = false;
                Over();
            }
            else
            {
                SetSprite(mCurFrame);
            }
        }
    }
    /// <summary>
    /// Rewinds to frame 0 and shows it, leaving playback paused.
    /// </summary>
    public void Stop()
    {
        mCurFrame = 0;
        SetSprite(mCurFrame);
        IsPlaying=false;
    }

    /// <summary>
    /// Returns to the idle state: clears the path, shows the placeholder sprite, and shows a play
    /// button again only for a recording the list shows (more than 10 frames).
    /// </summary>
    public void Over()
    {
        playPath = string.Empty;
        FrameCount =0;
        mCurFrame = 0;
        mDelta = 0;
        ImageSource.sprite = oldSpr;
        m_SpriteFrames = null;
        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        if (m_video1Count >10)
        {
            playBtn1.gameObject.SetActive(true);
            if (m_img1Spr != null)
            {
                img1.sprite = m_img1Spr;
            }
        }
        if (m_video2Count >10)
        {
            playBtn2.gameObject.SetActive(true);
            if (m_img2Spr != null)
            {
                img2.sprite = m_img2Spr;
            }
        }
    }
    /// <summary>
    /// Hides both play buttons for the length of playback; Over shows them again.
    /// </summary>
    public void PlayVideo1()
    {
        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        ImageSource = img1;
        FrameCount = m_video1Count;
        mCurFrame = 0;
        mDelta = 0;
        playPath = SAVEMOVIE1PATH;
        IsPlaying = true;
    }
    public void PlayVideo2()
    {
        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        ImageSource = img2;
        FrameCount = m_video2Count;
        mCurFrame = 0;
        mDelta = 0;
        playPath = SAVEMOVIE2PATH;
        IsPlaying = true;
    }

    /// <summary>
    /// Empties the slot by deleting and recreating its folder, and zeroes the saved Video0 count.
    /// Zeroing m_video1Count before Over keeps Over from showing this slot's play button again.
    /// </summary>
    public void DeleteVideo1()
    {
        Directory.Delete(SAVEMOVIE1PATH,true);
        Directory.CreateDirectory(SAVEMOVIE1PATH);
        PlayerPrefs.SetInt("Video0", 0);
        m_video1Count = 0;
        // A play in progress ends as it would at its last frame, so the other slot's play button
        // comes back.
        if (IsPlaying)
        {
            Over();
        }
        playBtn1.gameObject.SetActive(false);
        deleteBtn1.gameObject.SetActive(false);
        mCurFrame = 0;
        mDelta = 0;
        IsPlaying = false;
        // Shows oldsr, a separate field from oldSpr used by Over.
        img1.sprite = oldsr;
        img1.transform.Find("txt").gameObject.SetActive(true);
    }
    /// <summary>
    /// Mirror of DeleteVideo1 for the second slot and the Video1 key.
    /// </summary>
    public void DeleteVideo2()
    {
        Directory.Delete(SAVEMOVIE2PATH, true);
        Directory.CreateDirectory(SAVEMOVIE2PATH);
        PlayerPrefs.SetInt("Video1", 0);
        m_video2Count = 0;
        if (IsPlaying)
        {
            Over();
        }
        playBtn2.gameObject.SetActive(false);
        deleteBtn2.gameObject.SetActive(false);
        mCurFrame = 0;
        mDelta = 0;
        IsPlaying = false;
        img2.sprite = oldsr;
        img2.transform.Find("txt").gameObject.SetActive(true);
    }
    public Sprite oldsr;

    /// <summary>
    /// Counts JPGs in the directories GameData reports for slots 0 and 1. The thumbnail itself is
    /// read as 0.jpg from SAVEMOVIE1PATH or SAVEMOVIE2PATH. A slot with 10 or fewer frames keeps
    /// its text label and shows no buttons.
    /// </summary>
    public void LoadSpr() 
    {
        img1.transform.Find("txt").gameObject.SetActive(true);
        img2.transform.Find("txt").gameObject.SetActive(true);
        playBtn1.gameObject.SetActive(false);
        playBtn2.gameObject.SetActive(false);
        deleteBtn1.gameObject.SetActive(false);
        deleteBtn2.gameObject.SetActive(false);

        string dir = GameData.instance.getVideoSaveDir(0);

        if (Directory.Exists(dir))
        {
            m_video1Count = Directory.GetFiles(dir, "*.jpg").Length;
            if (m_video1Count >10)
            {
                img1.transform.Find("txt").gameObject.SetActive(false);
                playBtn1.gameObject.SetActive(true);
                deleteBtn1.gameObject.SetActive(true);
                SetLoadSpriteByFir(SAVEMOVIE1PATH,0,img1,()=>
                {
                    m_img1Spr = img1.sprite;
                });
            }
        }
        dir = GameData.instance.getVideoSaveDir(1);
        if (Directory.Exists(dir))
        {
            m_video2Count = Directory.GetFiles(dir, "*.jpg").Length;
            if (m_video2Count >10)
            {
                playBtn2.gameObject.SetActive(true);
                img2.transform.Find("txt").gameObject.SetActive(false);
                deleteBtn2.gameObject.SetActive(true);
                SetLoadSpriteByFir(SAVEMOVIE2PATH, 0, img2, () =>
                {
                    m_img2Spr = img2.sprite;
                });
            }
        }
    }

    /// <summary>
    /// Frame counts from LoadSpr; PlayVideo1/2 copy them into FrameCount.
    /// </summary>
    long m_video1Count = 0;
    long m_video2Count = 0;
    void SetLoadSprite(string path, int idx, Image img)
    {
        LoadOrReplaceTex(path + "/" + idx + ".jpg", (sr) =>
        {
            if (m_tempSpr != null)
            {
                GameObject.DestroyObject(m_tempSpr);
                m_tempSpr = null;
            }
            m_tempSpr = sr;
            img.sprite = sr;
            float heightT = (float)1136 / Screen.height;
            float widthT = (float)1136 / Screen.height;
            float iphoneMaxScale = 1136f / 768f;
            float egScale = (float)Screen.height / (float)Screen.width;
            if (egScale < iphoneMaxScale)
            {
                heightT = (float)768 / Screen.width;
                widthT = (float)768 / Screen.width;
            }
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * widthT / 2f * 0.8f, Screen.height * heightT / 2f * 0.8f);
        });
    }

    /// <summary>
    /// Uses a texture of its own for each call, so the thumbnail it sets survives later frame
    /// loads. The cb runs after the image is sized; LoadSpr uses it to keep the thumbnail for Over.
    /// </summary>
    void SetLoadSpriteByFir(string path, int idx, Image img,System.Action cb=null)
    {
        LoadOrReplaceTexByFir(path + "/" + idx + ".jpg", (sr) =>
        {
            img.sprite = sr;
            float heightT = (float)1136 / Screen.height;
            float widthT = (float)1136 / Screen.height;
            float iphoneMaxScale = 1136f / 768f;
            float egScale = (float)Screen.height / (float)Screen.width;
            if (egScale < iphoneMaxScale)
            {
                heightT = (float)768 / Screen.width;
                widthT = (float)768 / Screen.width;
            }
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * widthT / 2f * 0.8f, Screen.height * heightT / 2f * 0.8f);
            if (cb!=null)
            {
                cb();
            }
        });
    }


    /// <summary>
    /// Loads frames one after another by calling itself from each load's callback. The callback
    /// runs inside LoadOrReplaceTex, so each frame adds one level of recursion, and cb runs after
    /// the last one.
    /// </summary>
    void BeginLoadSpr(List<Sprite> m_sprList,string path,System.Action cb= null)
    {
        if (m_sprCur < m_sprCount)
        {
            LoadOrReplaceTex(path + "/" + m_sprCur + ".jpg", (sr) =>
            {
                m_sprList.Add(sr);
                m_sprCur++;
                BeginLoadSpr(m_sprList, path,cb);
            });
        }
        else
        {
            if (cb!=null)
            {
                cb();
            }
        }
    }

    /// <summary>
    /// Counts paths that contain ".jpg" but not ".meta". For example, "3.jpg" counts, while
    /// "3.jpg.meta" and "a.png" do not.
    /// </summary>
    public long GetDirectoryLength(string dirPath)
    {
        string[] files = Directory.GetFiles(dirPath);
        if (files == null || files.Length == 0)
            return 0L;
        int count = 0;
        for (int i = 0; i < files.Length; i++)
        {
            string temp = files[i];
            if (!temp.Contains(".meta") && temp.Contains(".jpg"))
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// The single texture behind sprites from LoadOrReplaceTex; each call destroys the one before.
    /// </summary>
    Texture2D m_texture;
    /// <summary>
    /// 加载并替换图片
    /// </summary>
    /// <param name="url">Image file path.</param>
    public void LoadOrReplaceTex(string url, System.Action<Sprite> callBack = null)
    {

        // Reads the whole file into memory; the callback runs synchronously before this method
        // returns.
        FileStream fileStream = new FileStream(@url,
            FileMode.Open, FileAccess.Read);
        byte[] fileData = new byte[fileStream.
            Length];
        fileStream.Read(fileData, 0,
            fileData.Length);
        fileStream.Close();
        if (m_texture != null) 
        {
            GameObject.DestroyObject(m_texture);
            m_texture = null;
        }
        // The 1×1 size is replaced by the image's real size when LoadImage decodes it.
        m_texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);

        m_texture.LoadImage(fileData);

        // Pivot at the centre and 100 pixels per unit, covering the whole decoded image.
        var spr = Sprite.Create(m_texture, new Rect(0, 0, m_texture.width, m_texture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
        if (callBack != null)
        {
            callBack(spr);
        }
    }

    /// <summary>
    /// 加载并替换图片
    /// </summary>
    /// <param name="url">Image file path.</param>
    public void LoadOrReplaceTexByFir(string url, System.Action<Sprite> callBack = null)
    {

        FileStream fileStream = new FileStream(@url,
            FileMode.Open, FileAccess.Read);
        byte[] fileData = new byte[fileStream.
            Length];
        fileStream.Read(fileData, 0,
            fileData.Length);
        fileStream.Close();
        // A new texture on every call, which nothing here destroys; this keeps thumbnails valid.
        var tempTex = new Texture2D(1, 1, TextureFormat.RGBA32, false);

        tempTex.LoadImage(fileData);

        var spr = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
        if (callBack != null)
        {
            callBack(spr);
        }
    }

    /// <summary>
    /// Folder of the slot being played; empty while idle, after Over.
    /// </summary>
    string playPath;
}
