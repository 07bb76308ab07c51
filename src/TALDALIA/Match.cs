/*
 * Drives the competition scene in order: rehearsal, stage decoration, then a recorded dance
 * performance followed by preview, save or exit. When loading ends, the rehearsal panels move into
 * view. OnRehearseEnd hides them and shows the stage, StageShowed has one rival speak, and
 * OnSpeakEnd freezes both rivals and opens decoration sorting. OnShowStageEnd runs a countdown,
 * after which the music, dancing, recording, lights and a progress slider all start together. On
 * the third OnDanceEnd, recording stops and the video preview opens, where buttons save the video,
 * stop the preview, close the preview to load Map, or take a photo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace TALDALIA
{
    public class Match : BaseLayer
    {
        public Transform topItems;
        public GameObject dialogDark;
        public GameObject dialogRed;
        public Animator darkGirl;
        public Animator redGirl;
        public Rehearse rehearse;
        public Stage stage;

        public MatchPlayer matchPlayer;

        public GameObject rehearseUI;
        public GameObject stageUI;
        public GameObject matchPlayerUI;
        public VCR vcr;
        public GameObject previewBox;
        public Button btnSave;
        public Button btnDelete;
        public GameObject processBox;
        public Capturer capturer;
        public GameObject photoPreView;
        public GameObject vcrProcessBox;
        public GameObject timerBox;
        public VideoSaveTips videoSaveTips;
        /// <summary>
        /// time is the recording time added up for the slider; counter counts OnDanceEnd calls.
        /// </summary>
        float time;
        int counter;
        float deltaTime = 0.1f;
        /// <summary>
        /// Expected recording length, in the same units as time. Each 0.1 tick adds 0.1, so the
        /// slider value time/22 reaches 1 after 220 ticks; OnDanceEnd then sets it to exactly 1.
        /// </summary>
        float totleTime = 22f;
        Texture2D photoTex;
        // Use this for initialization
        protected override void Start()
        {
            ModuleManager.Instance.EnterModule("dailycare1.0_core_competition", false);
            //音乐
            AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("1 - home, rehearsal,stage decoration", true), true, true);
            UIManager.instance.preScene = "Match";
            GameData.instance.ResetStar();

			ShowLoading (-1);
        }

        protected override void LoadEnd()
        {
            ShowRehearse();
        }

        protected override void OnSpeakEnd()
        {
            // An Animator speed of 0 freezes both rivals on their current frame while the player
            // decorates.
            redGirl.speed = 0;
            darkGirl.speed = 0;
            stage.ShowDecoSortBox();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ShowRehearse()
        {
            // Panels are shown by moving them to the local origin rather than by activating them.
            rehearse.transform.localPosition = Vector3.zero;
            rehearseUI.transform.localPosition = Vector3.zero;
            
        }

        public void OnRehearseEnd()
        {
            rehearse.gameObject.SetActive(false);
            rehearseUI.SetActive(false);

            stage.transform.localPosition = Vector3.zero;
            stageUI.transform.localPosition = Vector3.zero;
            stageUI.transform.localPosition = Vector3.zero;
            stage.ShowStage();

        }


        public void StageShowed()
        {
            
			// The integer Random.Range excludes its maximum, so it returns 1 to 9. The even values
			// 2, 4, 6 and 8 pick the red girl (4 in 9); the odd values pick the dark girl (5 in
			// 9).
			if (Random.Range (1, 10) % 2 == 0) {
				SetPositonX(redGirl.transform, -1);
				Say(redGirl, "stage 1", dialogRed, "meangirl_dark_stage");
			}
			else {
				Say(darkGirl, "stage 2", dialogDark, "meangirl_dark_stage");
				SetPositonX(darkGirl.transform, -1);
			}

        }

        public void ShowStage()
        {
            stage.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Recursive: each step finds the child named after the number, scales it up over 0.5 s and
        /// back down over 0.5 s, then calls itself with number-1. Countdown(3) runs children "3",
        /// "2", "1" and "0" in about 4 s, and the performance starts only after "0" shrinks. Each
        /// of those children must exist, or Find returns null and the tween call throws.
        /// </summary>
        void Countdown(int number)
        {
            timerBox.transform.Find(number.ToString()).DOScale(Vector3.one, 0.5f).OnComplete(() =>
            {
                timerBox.transform.Find(number.ToString()).DOScale(Vector3.zero, 0.5f).OnComplete(() =>
                 {
                     if (number > 0)
                     {
                         Countdown(number - 1);
                     }
                     else
                     {
                        AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("7 - performance", true), true, true);
                        matchPlayer.Dancing();
                        vcr.Record();
                        stage.StartLight();
                        // Ticks start at once and repeat every deltaTime seconds until OnDanceEnd
                        // cancels them by the same method name.
                        InvokeRepeating("OnVCRProgress", 0, deltaTime);
                        // A loop count of -1 makes the dot fade in and out without end, so
                        // OnDanceEnd has to kill the tween.
                        vcrProcessBox.transform.Find("Dot").GetComponent<Image>().DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
                    }
                 });
            });
        }

        public void OnShowStageEnd()
        {
            AudioManager.Instance.StopBgMusic();
            stageUI.gameObject.SetActive(false);
            matchPlayerUI.transform.localPosition = Vector3.zero;
            matchPlayer.gameObject.SetActive(true);
            matchPlayer.transform.localPosition = Vector3.zero;

            // The countdown sound starts together with the first scale-up.
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Countdown_ok", true), 1, 0, true);
            Countdown(3);


        }


        void OnVCRProgress()
        {
            time += deltaTime;
            vcrProcessBox.transform.Find("Slider").GetComponent<Slider>().value = time / totleTime;
        }

        public void OnDanceEnd()
        {
            // The first two calls only increment the counter; the third stops the lights, the
            // recording and the progress display.
            counter += 1;
            if (counter >= 3)
            {
                stage.StopLight();
                vcr.Stop();
                PreviewVideo();
                vcrProcessBox.transform.Find("Slider").GetComponent<Slider>().value = 1;
                CancelInvoke("OnVCRProgress");
                // The tween is killed before the dot is hidden so the infinite fade stops running.
                vcrProcessBox.transform.Find("Dot").GetComponent<Image>().DOKill();
                vcrProcessBox.transform.Find("Dot").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The box starts at scale 0 and grows over 1 s, and playback starts only when that tween
        /// completes.
        /// </summary>
        public void PreviewVideo()
        {
            previewBox.transform.localScale = Vector3.zero;
            previewBox.SetActive(true);
            previewBox.transform.DOScale(Vector3.one, 1).OnComplete(() =>
            {
                vcr.PreviewVideo();
            });

        }

        /// <summary>
        /// Shrinks over 1 s, then deactivates. Only the preview box also loads the Map scene; other
        /// boxes are just hidden.
        /// </summary>
        void CloseBox(GameObject box)
        {
            box.transform.DOScale(Vector3.zero, 1).OnComplete(() =>
            {
                box.SetActive(false);
                if (box == previewBox)
                {
                    SceneManager.LoadScene("Map");
                }

            });
        }

        void ShowBox(GameObject box)
        {
            // The box is activated first, so it shows while it scales up.
            box.SetActive(true);
            box.transform.DOScale(Vector3.one, 1);
        }

        public void OnBtnSaveVideo(Button btn)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);
            // Both buttons are disabled here and are not re-enabled anywhere in this class, so
            // each preview allows one choice.
            btnSave.interactable = false;
            btnDelete.interactable = false;
            vcr.StopPreviewVideo();
            // The callbacks are set before SaveVideo so that progress reaches OnRecord and
            // OnRecordEnd.
            vcr.OnRecord = OnRecord;
            vcr.OnRecordEnd = OnRecordEnd;
            vcr.SaveVideo();
            ShowBox(processBox);

        }

        void OnRecord(float process)
        {
            // The value is passed straight to the slider, so it is meant to be in the slider's
            // range.
            processBox.transform.Find("Slider").GetComponent<Slider>().value = process;
        }

        void OnRecordEnd()
        {

            CloseBox(processBox);
            //保存视频
            string key = "VideoIndex";
            int videoIndex = 0;
            // GetInt returns 0 when the key is unset. The index alternates 0, 1, 0: the first save
            // uses slot 0 and stores 1, the next uses slot 1 and stores 0, so only two slots are
            // ever reused.
            videoIndex = PlayerPrefs.GetInt(key);
            vcr.SaveOriData(videoIndex);
            videoIndex++;
            videoIndex %= 2;
            PlayerPrefs.SetInt(key, videoIndex);

            videoSaveTips.Show();

        }




        /// <summary>
        /// Stops the preview and disables both buttons but leaves the preview box open.
        /// </summary>
        public void OnBtnDeleteVideo(Button btn)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);
            btnSave.interactable = false;
            btnDelete.interactable = false;
            vcr.StopPreviewVideo();

        }


        public void OnBtnClosePreviewBox(Button btn)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);
            btnSave.interactable = false;
            btnDelete.interactable = false;
            vcr.StopPreviewVideo();

            CloseBox(previewBox);
        }

        public void OnBtnMap()
        {
            // The screen is locked before the scene change so input during the switch is ignored.
            UIManager.instance.LockScreen(1);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);
            SceneManager.LoadScene("Map");
        }

        public void OnBtnTakePhoto()
        {
            UIManager.instance.LockScreen(1);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_camera.mp3", true), 1, 0, true);
            Texture2D photo = capturer.TakePhoto();
            // The previous photo texture is destroyed before replacing the sprite, so repeated
            // photos do not pile up in memory; the preview's own sprite is an asset and stays.
            if (photoTex != null)
            {
                DestroyImmediate(photoTex);
            }
            photoTex = photo;
            // The sprite covers the whole photo texture, with a centred pivot.
            Sprite photoSprite = Sprite.Create(photo, new Rect(Vector2.zero, new Vector2(photo.width, photo.height)), new Vector2(0.5f, 0.5f));
            photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite = photoSprite;
            string localFilePathBase = GameData.instance.getPhotoSaveToSharePath();
            // The capture is saved to the share path, and ShareUI is given that same path to
            // share.
            capturer.Save(localFilePathBase);
            photoPreView.GetComponent<ShareUI>().shareImgPath = localFilePathBase;
            UIManager.instance.ShowDialog(photoPreView);
        }


    }
}
