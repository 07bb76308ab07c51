/*
 * Holds compile-time constants shared by the game: scene names, timing values, audio clip paths, a
 * particle path and store product identifiers. Clip paths are built by concatenating a folder
 * prefix with a clip name, so changing a prefix moves every clip built on it. VOICE_OVER_PATH,
 * SOUND_PATH and BG_MUSIC_PATH repeat the starting values of AudioPathManager's static fields but
 * are separate, so reassigning those fields leaves these constants unchanged. The two enums group
 * game and action states.
 */
using UnityEngine;

/// <summary>
/// 常量定义
/// </summary>

public class ConstDefine {


    public const float LOADING_TIME = 5; // 游戏启动画面5秒

    /// <summary>
    /// Scenes are identified by these plain strings, so a misspelt name is caught only when the
    /// scene is looked up.
    /// </summary>
    public const string SCENE_HOME = "Home";
    public const string SCENE_LOADING = "Loading";

    public const string SCENE_TAKING_PHOTO_OF_BUILDIN_EFFECTS = "BuildInEffectScene"; // 内置效果拍照场景名，用于redirect_scene界面，需要换
    public const string SCENE_TAKING_PHOTO_OF_DIY = "DIYEffectScene"; // DIY效果拍照场景名，用于redirect_scene界面，需要换
    public const string SCENE_PHOTO_DECORATION = "PhotoDecoration"; // 拍照装饰场景名
    public const string SCENE_NEW_FACE_FILTER = "NewFaceFilterScene"; // 头部效果拍照场景名，用于redirect_scene界面，需要换
    public const string SCENE_FACE_SELECT = "FaceSelectScene";
    public const string SCENE_SUPRISE_NOTICE = "SupriseNoticeScene";
    public const string SCENE_SUPRISE = "SupriseScene";
    public const string SCENE_SUPRISE_PREVIEW = "SuprisePreviewScene";
    public const string SCENE_SUPRISE_EDIT = "SupriseEditScene";




    public const float mixTime = 3.0f;//动画混合时间 UIManager转场动画时间

    public enum GameStatus { STATUS_IN_GAME, STATUS_IN_SHOP }

    public enum ActionStatus { STATUS_TAKING_PHOTO, STATUS_WAITING_PHOTO, STATUS_PAYING }


    // 各种路径

    /// <summary>
    /// vocie over 路径
    /// </summary>
	public const string VOICE_OVER_PATH = "Music/Vo/";
    /// <summary>
    /// 选项lead in
    /// </summary>
    public const string VOICE_OPTION_LEAD_IN_LINE1 = VOICE_OVER_PATH + "Wow! We can find so many yummy ice cream booths";
    /// <summary>
    /// The prefix already ends in a slash, so the clip name is appended directly, as in
    /// "Music/Vo/Which one is your favorite".
    /// </summary>
    public const string VOICE_OPTION_LEAD_IN_LINE2 = VOICE_OVER_PATH + "Which one is your favorite";

    /// <summary>
    /// Five interchangeable praise clips; callers can choose among them.
    /// </summary>
    public const string VOICE_AFTER_CAMERA1 = VOICE_OVER_PATH + "Good job";
    public const string VOICE_AFTER_CAMERA2 = VOICE_OVER_PATH + "Great";
    public const string VOICE_AFTER_CAMERA3 = VOICE_OVER_PATH + "Nice";
    public const string VOICE_AFTER_CAMERA4 = VOICE_OVER_PATH + "Fabulous";
    public const string VOICE_AFTER_CAMERA5 = VOICE_OVER_PATH + "Good";

    /// <summary>
    /// 各个模块进入语音
    /// </summary>
    public const string VOICE_ENTER_MODULE_UNICORN  = VOICE_OVER_PATH + "Unicorn sundae ice cream";
    public const string VOICE_ENTER_MODULE_ROSE   = VOICE_OVER_PATH + "Rose ice cream";
    public const string VOICE_ENTER_MODULE_MACARON  = VOICE_OVER_PATH + "Macaron ice cream sandwich";
    public const string VOICE_ENTER_MODULE_CLASSIC  = VOICE_OVER_PATH + "Classic ice cream";

    /// <summary>
    /// 客人语音 晶艳 动物 萌娃
    /// </summary>
    public const string VOICE_SERVE_NPC_A_IN = VOICE_OVER_PATH + "Hi";
    public const string VOICE_SERVE_NPC_A_LEAVE = VOICE_OVER_PATH + "Thank you";
    public const string VOICE_SERVE_NPC_B_IN  = VOICE_OVER_PATH + "Hello";
    public const string VOICE_SERVE_NPC_B_LEAVE = VOICE_OVER_PATH + "Creative";
    public const string VOICE_SERVE_NPC_C_IN   = VOICE_OVER_PATH + "Hi 2";
    public const string VOICE_SERVE_NPC_C_LEAVE = VOICE_OVER_PATH + "Not bad";

    /// <summary>
    /// 独角兽sundae模块语音 
    /// </summary>
    public const string VOICE_UNICORN_LEAD_IN_LINE1 = VOICE_OVER_PATH + "Unicorn sundae ice cream looks so lovely";
    public const string VOICE_UNICORN_LEAD_IN_LINE2 = VOICE_OVER_PATH + "Let's make some with icy slushy";

    /// <summary>
    /// These are declared out of numeric order, with CUP3 last; the suffix, not the position,
    /// identifies each one.
    /// </summary>
    public const string VOICE_CLICK_CUP1 = VOICE_OVER_PATH + "Great";
    /// <summary>
    /// Constants ending in .mp3 keep the extension in the path, so a loader that expects none must
    /// strip it, as AudioPathManager.CutoffFileExtention does. For example, this one and
    /// VOICE_AFTER_CAMERA1 then name the same clip.
    /// </summary>
    public const string VOICE_CLICK_CUP2 = VOICE_OVER_PATH + "Good job.mp3";
    public const string VOICE_CLICK_CUP4 = VOICE_OVER_PATH + "Nice.mp3";
    public const string VOICE_CLICK_CUP5 = VOICE_OVER_PATH + "Fabulous.mp3";
    public const string VOICE_CLICK_CUP6 = VOICE_OVER_PATH + "Great choice.mp3";
    public const string VOICE_CLICK_CUP7 = VOICE_OVER_PATH + "Kids Laughing 2.mp3";
    public const string VOICE_CLICK_CUP8 = VOICE_OVER_PATH + "Kids Laughing3.mp3";
    public const string VOICE_CLICK_CUP3 = VOICE_OVER_PATH + "Good.mp3";

    public const string VOICE_SLUSHY_IN = VOICE_OVER_PATH + "Add different flavors of slushy to your cup.mp3";



    /// <summary>
    /// 音效路径
    /// </summary>
	public const string SOUND_PATH = "Music/Sounds/";


    /// <summary>
    /// SOUND_CLICK_HEAD_PLUS and SOUND_CLICK_NORMAL resolve to the same path, "Music/Sounds/Click
    /// button".
    /// </summary>
    public const string SOUND_CLICK_HEAD_PLUS = SOUND_PATH + "Click button";
    public const string SOUND_CLICK_CAMERA = SOUND_PATH + "Camera";
    public const string SOUND_CLICK_NORMAL = SOUND_PATH + "Click button";
    public const string SOUND_CLICK_SHOP = SOUND_PATH + "Shop door bell";
    public const string SOUND_PICKUP_COINS = SOUND_PATH + "Pick up coins";
    public const string SOUND_TOSS_COINS = SOUND_PATH + "Coin toss into piggy bank";
    public const string SOUND_CUP_IN = SOUND_PATH + "Slide the sight";
    public const string SOUND_CUP_CLICK = SOUND_PATH + "Open glass cover";
    /// <summary>
    /// Matches SOUND_CUP_IN once its extension is stripped.
    /// </summary>
    public const string SOUND_SLUSHY_IN = SOUND_PATH + "Slide the sight.mp3";
    public const string SOUND_PRESS_KEYBOARD = SOUND_PATH + "Press keyboard.mp3";
    public const string SOUND_SLUSHY_FLOW_CUP = SOUND_PATH + "Pouring juice.mp3";



    /// <summary>
    /// Built from SOUND_PATH, so it resolves to "Music/Sounds/BG MUSIC/" and background tracks sit
    /// inside the sounds folder.
    /// </summary>
    public const string BG_MUSIC_PATH = SOUND_PATH + "BG MUSIC/";
    public const string BG_OUT_GAME = BG_MUSIC_PATH + "The happy pop";
    public const string BG_IN_GAME = BG_MUSIC_PATH + "Uplifting inspiration";


    #region emiprove

    public const float LOCK_SCREEN_TIME_SHOW_HIDE = 0.3f; // 锁定屏幕时间
    public const float LOCK_SCREEN_TIME_TAKE_PHOTO = 6.0f; // 锁定屏幕时间 拍照的情况下加入的

    public const float SCROLL_DELAY_TIME = 1.0f; // scroll view 滚动延迟 old value 0.05f,改为1 因为 1的时候 玩家一点击就会跳界面
    /// <summary>
    /// Zero means scroll views in the play scene react with no delay.
    /// </summary>
    public const float SCROLL_DELAY_TIME_IN_PLAY_SCENE = 0.0f; // scroll view 滚动延迟，游戏界面的 修复一点击就会跳界面


    #region 游戏中粒子特效

	/// <summary>
	/// This particle path uses a different root folder from the "Particle/..." paths in
	/// ClickHandle.
	/// </summary>
	public const string PARTICLE_ITEM_CLICK = "Particles/ItemClickedParticle";
    #endregion


    #region IAP
    /// <summary>
    /// There are two parallel sets of four product IDs, suffixed _AM and _GP. Each set covers
    /// no-ads, decorations, levels and unlock-all, with the FOODS constant ending in levels. The
    /// two sets differ only in the middle segment of the identifier.
    /// </summary>
    public const string IAPID_NO_ADS_AM = "net.dorlavik.hiphop_dance_girl.noads";
    public const string IAPID_ITEMS_AM = "net.dorlavik.hiphop_dance_girl.decorations";
    public const string IAPID_FOODS_AM = "net.dorlavik.hiphop_dance_girl.levels";
    public const string IAPID_ALL_AM = "net.dorlavik.hiphop_dance_girl.unlockall";

    public const string IAPID_NO_ADS_GP = "net.dorlavik.hip_hop_dance_girl.noads";
    public const string IAPID_ITEMS_GP = "net.dorlavik.hip_hop_dance_girl.decorations";
    public const string IAPID_FOODS_GP = "net.dorlavik.hip_hop_dance_girl.levels";
    public const string IAPID_ALL_GP = "net.dorlavik.hip_hop_dance_girl.unlockall";

    #endregion
}
#endregion
