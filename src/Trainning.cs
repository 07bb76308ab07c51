/*
 * Runs the training minigame: after the intro dialog and level choice, circles spawn on a
 * repeating schedule, hits add 5 and misses take 1, and reaching 100 stops the round and offers a
 * replay. level sets the spawn interval, step and mainStep pick the lead girl's dance clip, and
 * actShowCircle both drives spawning and marks the current round.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;

public class Trainning : BaseLayer {

	public Transform topItems;

	public GameObject dialogDark;
	public Animator darkGirl;
	public Animator leadGirl;

	public GameObject levelSelect;
	public GameObject howToPlay;
	public GameObject rePlay;
	public Bones2D.Armature armture;

	public GameObject prefab1;
	public GameObject prefab2;
	public GameObject starPrefab;

	public GameObject scoreStar;
	public GameObject scoreSlider;
	public GameObject scoreLabel;

	public Capturer capturer;
	public GameObject photoPreView;

	/// <summary>
	/// Every spawned circle object, so StopGame can destroy whatever is still on screen; it
	/// null-checks entries first.
	/// </summary>
	private List<GameObject> balls = new List<GameObject> ();

	private int level;

	/// <summary>
	/// Dance clip suffix: 1 after start or replay, 2 after a hit, 3 after a miss; OnAnimationEnd
	/// turns 3 back to 1.
	/// </summary>
	private int step;

	/// <summary>
	/// Dance stage, kept within 1 to 3 by OnClickCircleSuccess.
	/// </summary>
	private int mainStep;

	private int score;

	/// <summary>
	/// While true ShowCircle spawns nothing, though the schedule keeps running.
	/// </summary>
	private bool pause;

	private Texture2D photoTex;

	UnityAction actShowCircle;

	/// <summary>
	/// Hits in a row; a miss resets it.
	/// </summary>
	int continueSucced = 0;
	protected override void Start()
	{
		Input.multiTouchEnabled = true;
		ModuleManager.Instance.EnterModule ("dailycare1.0_core_training");

		AudioManager.Instance.PlayBgMusic (AudioPathManager.Instance.GetBGMusicPath("6 - training"), true, true);
		AddListener ();
		ShowLoading (-1);
	}
		
	public override void StartGame(){
		// LoadEnd calls this, so it returns until loading has ended and the game is unlocked, and
		// again once started.
		if (gameStarted || !loadEnd || !gameUnlocked) {
			return;
		}
		base.StartGame ();
		Say (darkGirl, "training 1", dialogDark, "meangirl_dark_training");
		SetPositonX (darkGirl.transform, -1);

		rePlay.GetComponentInChildren<Text> ().text = "祝贺 你！你已经通过了训练。想增加更多技能吗？";
	}
	protected override void LoadEnd(){
		base.LoadEnd ();
		StartGame ();
	}
	protected override void OnSpeakEnd(){
		// Freezes the dark girl, then nested schedules show the top items and slide the lead girl
		// to x -0.5 before the level select dialog opens.
		darkGirl.speed = 0;
		ScheduleManager.Schedule (() => {
			ShowTopItems(topItems);
			leadGirl.transform.DOLocalMoveX(-0.5f, 1);
			ScheduleManager.Schedule (() => {
				UIManager.instance.ShowDialog (levelSelect);
			}, 0.5f, false,1.0f);
		}, 0.5f, false,1.0f);
	}

	protected override LevelupType GetLevelupType()
	{
		return LevelupType.eFitness;
	}

	private void Update(){
	}

	#region 按钮事件

	public void OnBtnMap()
	{
		// Start turned multi-touch on for this scene, so it is turned off before leaving for the
		// map.
		Input.multiTouchEnabled = false;
		UIManager.instance.LockScreen (1f);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3"), 1.0f, 0f, true);
        SceneManager.LoadScene("Map");
	}

	public void OnBtnTakePhoto()
	{
		UIManager.instance.LockScreen (1f);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_camera.mp3"), 1.0f, 0f, true);
		Texture2D tex = capturer.TakePhoto();
		// The previous photo's texture is destroyed before it is replaced, so repeated photos do
		// not pile up textures in memory; the preview's own sprite is an asset and stays.
		if (photoTex != null) {
			GameObject.DestroyImmediate(photoTex);
		}
		photoTex = tex;
		Sprite cache = Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), new Vector2(0.5f,0.5f));
		photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite = cache;
		//保存到本地
		string capShareFilePath = GameData.instance.getPhotoSaveToSharePath();
		// The photo is saved to the share path and that same path is handed to ShareUI before the
		// preview opens.
		capturer.Save(capShareFilePath);
		photoPreView.GetComponent<ShareUI>().shareImgPath = capShareFilePath;
		UIManager.instance.ShowDialog(photoPreView);
	}

	public void OnLevelSelect(int lv){
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3"), 1.0f, 0f, true);
		level = lv;
		UIManager.instance.HideDialog (levelSelect, howToPlay);
	}

	public void OnCloseHowToPlay(){
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3"), 1.0f, 0f, true);
		UIManager.instance.HideDialog (howToPlay, null);
		step = 1;
		mainStep = 1;
		StartPlayGame ();
	}

	public void OnReplayYes(){
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3"), 1.0f, 0f, true);
		UIManager.instance.HideDialog (rePlay, null);
		// score is zeroed directly and ShowScore(0) then only refreshes the label and slider,
		// since ShowScore adds its argument.
		score = 0;
		ShowScore(score);
		step = 1;
		mainStep = 1;
		continueSucced = 0;

		Dance ();
		PlayGame ();
	}

	public void OnReplayNo(){

		UIManager.instance.LockScreen (-1f);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("button_common.mp3"), 1.0f, 0f, true);
		UIManager.instance.HideDialog (rePlay, null);
		ScheduleManager.Schedule (() => {
			UIManager.instance.UnlockScreen ();
			RoleJfController.CreateAlert().Show(GetLevelupType());
		}, 1f, false, 1);
	}

	#endregion



	void StartPlayGame(){
		Dance ();
		PlayGame ();
	}


	void Dance(){

		string animationName = "meangirl_lead_dancestage" + mainStep + "_" + step;
		armture.GetComponent<Animator> ().Play (animationName);
	}

	void Breath(){
		string animationName = "meangirl_lead_breath";
		armture.GetComponent<Animator> ().Play (animationName);
	}

	void PlayGame(){
		float showCircleTime = 0;
		// Level 1 gives 3, 2 gives 2, 3 gives 1; any other level leaves 0.
		switch (level) {
		case 1:
			showCircleTime = 3;
			break;
		case 2:
			showCircleTime = 2;
			break;
		case 3:
			showCircleTime = 1;
			break;
		}
		// The delegate is kept in a field because StopGame needs the same instance to unschedule
		// it; being new each round, it also tells AddScore which round a star belongs to.
		actShowCircle = () => {
			ShowCircle (showCircleTime);
		};
		ScheduleManager.Schedule (actShowCircle, 2, true, showCircleTime);
	}

	Vector3 GetRandomPostion(Vector2 offset){
		Transform leftTop = transform.Find ("Game/lefttop");
		Transform rightBottom = transform.Find ("Game/rightbottom");
		// The area between the lefttop and rightbottom markers shrinks by offset on each side;
		// with x from -4 to 4 and offset.x 2, x falls in -2 to 2.
		float x = Random.Range (leftTop.transform.position.x + offset.x , rightBottom.transform.position.x - offset.x);
		float y = Random.Range (leftTop.transform.position.y - offset.y, rightBottom.transform.position.y + offset.y);
		return new Vector3 (x, y);
	}

	void ShowCircle(float time){
		if (pause) {
			return;
		}
		// Random.Range with ints excludes 5, so the roll is 1 to 4 and the two-part circle comes
		// one time in four.
		if (Random.Range (1, 5) == 1) {
			//show special circle
			GameObject newBall = Instantiate (prefab2);
			newBall.transform.parent = transform;
			newBall.transform.position = GetRandomPostion (new Vector2 (2, 0));
			newBall.SetActive (true);
			// Both halves are separate Balls wired to the same callbacks, so either half can
			// report a hit or a miss.
			Ball script = newBall.transform.Find ("left").GetComponent<Ball> ();
			script.Play (2);
			script.onFailed = OnClickCircleFaild;
			script.onSuccess = OnClickCircleSuccess;

			Ball script2 = newBall.transform.Find ("right").GetComponent<Ball> ();
			script2.Play (2);
			script2.onFailed = OnClickCircleFaild;
			script2.onSuccess = OnClickCircleSuccess;

			balls.Add (newBall);
		} else {
			GameObject newBall = Instantiate (prefab1);
			newBall.transform.parent = transform;
			newBall.transform.position = GetRandomPostion (Vector2.zero);
			newBall.SetActive (true);
			Ball script = newBall.GetComponent<Ball> ();
			script.Play (2);
			script.onFailed = OnClickCircleFaild;
			script.onSuccess = OnClickCircleSuccess;
			balls.Add (newBall);
		}

	}

	void PauseGame(bool p){
		pause = p;
	}

	void StopGame(){

		if (actShowCircle != null) {
			ScheduleManager.UnSchedule (actShowCircle);
			// Clearing the field also makes stars still in flight fail their round check in
			// AddScore.
			actShowCircle = null;
		}
		for(int i=0;i<balls.Count;i++){
			if (balls [i] != null) {
				balls [i].SetActive (false);
				GameObject.Destroy (balls [i]);
				balls [i] = null;
			}
		}
		balls.Clear ();
	}

	void OnClickCircleFaild(GameObject go){
		continueSucced = 0;
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("miss.mp3", true), 1f, 0f, true);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath("Woops.wav"), 1f, 0f, true);

		// The miss clip plays and spawning pauses until OnAnimationEnd or a hit unpauses it; the
		// -1 applies at once with no star.
		step = 3;
		Dance ();
		PauseGame (true);
		AddScore (-1);
	}

	void OnClickCircleSuccess(GameObject go){
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Star.mp3", true), 1f, 0f, true);
		step = 2;
		continueSucced ++;
		// Every 5 hits in a row move to the next stage: the modulo 3 and increment cycle
		// mainStep through 1, 2, 3 and back to 1.
		if (continueSucced >= 5) {
			continueSucced = 0;
			mainStep %= 3;
			mainStep ++;
		}
		Dance ();
		PauseGame (false);
		// Spawning resumes at once; the +5 arrives when the star lands, so 20 hits from 0 reach
		// 100.
		AddScore (5, go);
	}

	public void OnAnimationEnd(GameObject go){
		// Only the miss clip returns to step 1; after a hit step stays 2 and that clip plays
		// again.
		if (step == 3) {
			step = 1;
		}
		Dance ();
		ScheduleManager.Schedule (() => {
			PauseGame (false);
		}, 1, false, 1);
	}

	/// <summary>
	/// score is a change, not a total. The sum is clamped to 0..100; 97 plus 5 gives 102, stored as
	/// 100, which stops the game, plays the breath clip and opens the replay dialog.
	/// </summary>
	protected void ShowScore(int score){
		this.score += score;
		if (this.score >= 100) {
			this.score = 100;
			StopGame ();
			Breath ();
			UIManager.instance.ShowDialog (rePlay);
			GameData.instance.EnableStar();
		} else if (this.score < 0) {
            this.score = 0;
        }
		scoreLabel.GetComponent<Text> ().text = this.score + "/100";
		scoreSlider.GetComponent<Slider> ().value = this.score / 100f;
	}

	/// <summary>
	/// When a source object is given, the points are added only after the star finishes its
	/// one-second flight, so the displayed score lags behind hits. A star that lands after its
	/// round has ended adds nothing, so it neither ends the round again nor counts in a replay.
	/// </summary>
	protected void AddScore(int score, GameObject go = null){
		if(go != null){
			GameObject star = Instantiate (Resources.Load<GameObject> ("Prefabs/star"));
			star.transform.position = go.transform.position;
			star.transform.localScale = Vector3.one;
			Vector3 pos = scoreStar.transform.position;
			UnityAction round = actShowCircle;
			star.transform.DOMove (pos, 1f)
				.OnComplete (
					() => {
						GameObject.DestroyImmediate (star);
						if (round == actShowCircle) {
							ShowScore (score);
						}
					}
				);
			return;
		}
		ShowScore (score);
	}
}
