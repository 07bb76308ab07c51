/*
 * Holds the player character's rank, the style, fitness and floor levels with their experience
 * counts, outfit-change flags, asset path strings for body parts and clothing, and the makeup
 * objects with their textures, all in one lazily created shared instance.
 */
using UnityEngine;

public class MainRole {

    private static MainRole m_Instance;

    public  Role role;

    /// <summary>
    /// Starting values for a fresh instance: rank 101 named NewStar and every level at 1.
    /// </summary>
    public int rank = 101;
    public string rankName = "NewStar";
    public int styleLv = 1;
    public int finessLv = 1;
    public int floorLv = 1;

    /// <summary>
    /// Experience counts for the three levels above; nothing in this class changes them.
    /// </summary>
    public int styExe;
    public int finessExe;
    public int floorExe;
    public bool isChangeDressUp = false;
    public bool isChangeSportCoat = false;
    /// <summary>
    /// 人物ass
    /// </summary>
    public string assPath;
    public string bClothPath;
    public string clothPath;
    public string dressPath;
    public string shoesPath;
    public string bShoesPath;
    public string sportCoatPath;

    public string armLPath;
    public string armRPath;
    public string forearmLPath;
    public string forearmRPath;

    public string head1Path;
    public string head2Path;

    public string eyePath;
    public GameObject browObj;
    public GameObject eyeLineObj;
    public GameObject eyeShadowObj;
    public GameObject eyeLashObj;
    public GameObject blusherObj;
    public GameObject lipstickUObj;
    public GameObject lipstickDObj;
    public Texture browTex;
    public Texture eyeLineTex;
    public Texture eyeShadowTex;
    public Texture eyeLashTex;
    public Texture blusherTex;
    public Texture lipstickUTex;
    public Texture lipstickDTex;

    /// <summary>
    /// Creates the instance on the first read and returns that same object on every later read.
    /// </summary>
    public static MainRole Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new MainRole();
            }
            return m_Instance;
        }
    }
}
