/*
 * Shared base for level screens. It runs a loading overlay that closes once enough resource loads
 * report in, and slides item boxes and the OK button with DOTween. It also marks finished items
 * with a tick, plays voiced dialog lines, spawns particles and drives the level-complete flow.
 * Timed steps go through ScheduleManager, so most effects land after a delay rather than at the
 * call. Subclasses hook in through LoadEnd, OnSpeakEnd, StartGame and GetLevelupType. The
 * LV_FINISH and START_GAME messages reach this class only between the matching Add and Remove
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class BaseLayer : MonoBehaviour {

    /// <summary>
    /// Default durations, in seconds, for screen locks and slide tweens; exitTime also delays
    /// HideLoading.
    /// </summary>
    protected const float enterTime = 1f;
    protected const float exitTime = 1f;
    public Button btnLevelOk;
    /// <summary>
    /// Counts OnResourceLoadEnd calls; compared against resLoadNumber, which the scene sets.
    /// </summary>
    private int resLoadCounter ;
    public int resLoadNumber ;
    /// <summary>
    /// Anchored x that ShowBox slides a box to; HideBox uses -1000 to park it off screen.
    /// </summary>
    protected float leftScrollItemsPosX = -10;
    /// <summary>
    /// Created in Start as a child of this object, so it lives and dies with the layer.
    /// </summary>
    protected GameObject finger;
    protected string[] toolVo = { "Amazing", "Beautiful", "Great choice!", "great job", "great", "Looks cool", "Perfect", "So classic!", "Wow" };
    private Loading loading;
    protected bool loadEnd;
    public ParticleSystem finishPs;
    /// <summary>
    /// Flags set by UnlockGame and StartGame; only subclasses read them.
    /// </summary>
    protected bool gameUnlocked = false;
    protected bool gameStarted;
    /// <summary>
    /// Index into itemSounds, kept in 0..Length-1 by PlayItemSelectionSound.
    /// </summary>
    private int itemSoundsIdx = 0;
    private string[] itemSounds = { "item_selection_1", "item_selection_2", "item_selection_3" };
    protected virtual void Start()
    {
        finger = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Finger/finger"));
        finger.transform.parent = transform;
    }
    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// Each call counts one finished load, and the overlay starts closing once the count reaches
    /// resLoadNumber. With resLoadNumber 0 the first call closes it. Because the test is &gt;=,
    /// every call after that schedules another HideLoading, so LoadEnd can run more than once.
    /// </summary>
    public void OnResourceLoadEnd()
    {
        resLoadCounter ++;
        if(resLoadCounter >= resLoadNumber)
        {
            HideLoading();
        }
    }

    /// <summary>
    /// A positive time also closes the overlay on a timer, whether or not loads report in. For
    /// example, ShowLoading(2) schedules HideLoading at 2 s, and the overlay is gone at 3 s after
    /// HideLoading's own one-second delay.
    /// </summary>
    protected void  ShowLoading(float time = -1)
    {
        if (time > 0)
        {
            ScheduleManager.Schedule(()=> {
                HideLoading();
            }, time);
        }
        loading = Loading.Create(time);
        // Parented to this layer's parent, not to the layer, so it sits beside the screen.
        loading.transform.SetParent(transform.parent);
        loading.name = "loading";
    }

    /// <summary>
    /// Waits exitTime (1 s) before removing the overlay. The null check lets repeated calls pass
    /// harmlessly, while LoadEnd still runs each time.
    /// </summary>
    protected void HideLoading()
    {
        ScheduleManager.Schedule(() =>
        {
            if (loading != null)
            {
                DestroyImmediate(loading.gameObject);
                loading = null;
            }
            LoadEnd();
        }, exitTime);
    }

    protected virtual void LoadEnd()
    {
        loadEnd = true;
    }

    protected void AddListener()
    {
        Messenger.AddListener("LV_FINISH", OnLevelFinish);
    }

    protected void RemoveListener()
    {
        Messenger.RemoveListener("LV_FINISH", OnLevelFinish);
    }

    protected void AddStartGameListener()
    {
        Messenger.AddListener("START_GAME", StartGame);
    }

    protected void RemoveStartGameListener()
    {
        Messenger.RemoveListener("START_GAME", StartGame); 
    }

    protected void ShowBox(GameObject box)
    {
        box.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, exitTime);
    }

    protected void HideBox(GameObject box)
    {
        box.GetComponent<RectTransform>().DOAnchorPosX(-1000, exitTime);
    }

    /// <summary>
    /// Returns true for an empty dictionary, and false as soon as any entry is false.
    /// </summary>
    protected bool AllDecorated(Dictionary<string, bool> sort)
    {
        foreach (KeyValuePair<string, bool> pair in sort)
        {
            if (!pair.Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each child's name must be a key in sort, or the dictionary indexer throws. A tick is added
    /// to a done child only if it has no ImgOK child yet, so the tick and the success sound appear
    /// once per item however often this runs.
    /// </summary>
    protected void CheckSortBox(Transform sortParent, Dictionary<string, bool> sort ,Vector2 pos)
    {
        foreach (Transform item in sortParent.transform)
        {
            string clothesName = item.gameObject.name;
            if (sort[clothesName])
            {
                string imgName = "ImgOK";
                Transform imgOkTf = item.Find(imgName);
                if (imgOkTf == null)
                {
                    GameObject imgOk = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/ImgOK").gameObject);
                    imgOk.name = imgName;
                    imgOk.transform.parent = item.transform;
                    imgOk.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    imgOk.transform.GetComponent<RectTransform>().anchoredPosition = pos;
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("tap success"), 1f);
                }
            }
        }
    }

    protected void ShowBtnOk()
    {
        if (btnLevelOk != null)
        {
            btnLevelOk.GetComponent<RectTransform>().DOAnchorPosX(-1 , exitTime);
        }
    }

    /// <summary>
    /// Locks input for enterTime and slides the button to x = 160 over 0.5 s. It then raises the
    /// saved OpenLv to at least 2, and 2 s later unlocks and opens the level-up alert, about 2.5 s
    /// after the click. Disabling the button at once stops a second click from starting the
    /// sequence again.
    /// </summary>
    public virtual  void OnLevelOK(Button btn)
    {
        UIManager.instance.LockScreen(enterTime);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f);
        PlayLevelFinishParticles(gameObject.transform, Vector3.zero);
        btn.GetComponent<RectTransform>().DOAnchorPosX(160, 0.5f).OnComplete(() =>
        {
            if(PlayerPrefs.GetInt("OpenLv", 1) < 2)
            {
                PlayerPrefs.SetInt("OpenLv", 2);
            }
            ScheduleManager.Schedule(() =>
            {
                UIManager.instance.UnlockScreen();
                RoleJfController.CreateAlert().Show(GetLevelupType());
            }, 2f);
        });
        btn.enabled = false;
    }

    /// <summary>
    /// Subclasses return the level-up kind shown by the alert; the base shows eNone.
    /// </summary>
    protected virtual LevelupType GetLevelupType()
    {
        return LevelupType.eNone;
    }

    /// <summary>
    /// Locks input with -1, then after 1 s unlocks and loads the Map scene.
    /// </summary>
    public void OnLevelFinish()
    {
        UIManager.instance.LockScreen(-1f);
        ScheduleManager.Schedule(() =>
        {
            UIManager.instance.UnlockScreen();
            SceneManager.LoadScene("Map");
        }, 1f);
    }

    /// <summary>
    /// Shows the dialog line for soundName and plays its voice clip. If GetText returns an empty
    /// string, the dialog keeps its current text and the case is only logged. The clip must load,
    /// because its length sets when OnSpeakEnd runs and the dialog is deactivated.
    /// </summary>
    protected void Say(string soundName, GameObject dialog)
    {
        string txt = DialogTextData.Instance.GetText(soundName);
        if (txt != "")
        {
            dialog.GetComponentInChildren<Text>().text = txt;
        }
        else
        {
            Debug.Log("say1:" + soundName + " " + dialog.GetComponentInChildren<Text>().text);
        }
        dialog.SetActive(true);
        AudioClip clip = Resources.Load<AudioClip>(AudioPathManager.Instance.GetVoiceOverPath(soundName));
        float time = clip.length;
        AudioManager.Instance.PlaySoundEffect(clip);
        ScheduleManager.Schedule(() =>
        {
            OnSpeakEnd();
            dialog.SetActive(false);
        }, time);
    }

    public void UnlockGame()
    {
        gameUnlocked = true;
    }

    public virtual void StartGame()
    {
        gameStarted = true;
    }

    /// <summary>
    /// Like the other Say, but it also shows the animator's object and plays animationName. When
    /// the clip ends, it moves that object to world x = -10 and destroys it. The dialog is shrunk
    /// to scale zero rather than deactivated, so reusing it needs its scale restored.
    /// </summary>
    protected void Say(Animator animator, string soundName, GameObject dialog, string animationName)
    {
        string txt = DialogTextData.Instance.GetText(soundName);
        if (txt != "")
        {
            dialog.GetComponentInChildren<Text>().text = txt;
        }
        else
        {
            Debug.Log("say2:" + soundName + " " + dialog.GetComponentInChildren<Text>().text);
        }
        animator.gameObject.SetActive(true);
        animator.Play(animationName);
        dialog.SetActive(true);
        AudioClip clip = Resources.Load<AudioClip>(AudioPathManager.Instance.GetVoiceOverPath(soundName) );
        float time = clip.length;
        AudioManager.Instance.PlaySoundEffect(clip);
        ScheduleManager.Schedule(() =>
        {
            animator.gameObject.transform.DOMoveX(-10, 1f).OnComplete(() =>
            {
                DestroyImmediate(animator.gameObject);
            });
            OnSpeakEnd();
            dialog.gameObject.transform.DOScale(Vector3.zero, 0.5f);
        }, time);
    }

    /// <summary>
    /// Hook run when a Say clip finishes, before the dialog is hidden or shrunk.
    /// </summary>
    protected virtual void OnSpeakEnd()
    {
       
    }

    public void SetPositonX(Transform tf, float x)
    {
        var position = tf.position;
        tf.position = new Vector3(x, position.y, position.z);
    }

   protected void ShowTopItems(Transform tf)
    {
        tf.GetComponent<RectTransform>().DOAnchorPosY(0, exitTime);
    }

    /// <summary>
    /// Cycles the three selection sounds in order: 0, 1, 2, then back to 0.
    /// </summary>
    protected void PlayItemSelectionSound()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath(itemSounds[itemSoundsIdx]), 1f);
        itemSoundsIdx++;
        itemSoundsIdx %= itemSounds.Length;
    }

    protected void PlayOKParticles(Transform parent, Vector3 pos)
    {
        GameObject particle = GameObject.Instantiate(Resources.Load<GameObject>("Particle/Prefab/Dec"));
        particle.transform.parent = parent;
        particle.transform.localPosition = pos;
        particle.GetComponent<Particle2DSystem>().Play();
    }

    /// <summary>
    /// The finish sound and the particle play start together, 0.5 s after the object is spawned.
    /// </summary>
    protected void PlayLevelFinishParticles(Transform parent, Vector3 pos)
    {
        GameObject bitParticle = GameObject.Instantiate(Resources.Load<GameObject>("Particle/LevelFinish/Finish"));
        bitParticle.transform.parent = parent;
        bitParticle.transform.localPosition = pos;
        ScheduleManager.Schedule(() =>
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("theStarsFlash"), 1f);
            bitParticle.GetComponent<Particle2DSystem>().Play();
        }, 0.5f);
    }
}
