/*
 * Serializable data for player roles. Role holds an id, name, nation type number and fan count,
 * and maps the nation type to a flag image path. RoleInfo groups four arrays of Role.
 */
using UnityEngine;

/// <summary>
/// Serializable with public fields and a parameterless constructor, so Unity's serializer can
/// create and fill instances.
/// </summary>
[System.Serializable]
public class Role
{
    public int uid;
    public string name;
    public int nationType;
    public int fans;

    public Role(int uid, string name, int nationType, int fans)
    {
        this.uid = uid;
        this.name = name;
        this.nationType = nationType;
        this.fans = fans;
    }

    /// <summary>
    /// Leaves every field at its default: 0 for the numbers and null for name.
    /// </summary>
    public Role()
    {

    }

    /// <summary>
    /// Maps types 1–8 to image paths under Nation/, not in matching order; for example, type 1
    /// gives gq5.png and type 6 gives gq1.png. Any other value returns an empty string.
    /// </summary>
    public string GetNationSpriteByType()
    {
        string str = string.Empty;
        switch (this.nationType)
        {
            case 1:
                str = "Nation/gq5.png";
                break;
            case 2:
                str = "Nation/gq4.png";
                break;
            case 3:
                str = "Nation/gq6.png";
                break;
            case 4:
                str = "Nation/gq2.png";
                break;
            case 5:
                str = "Nation/gq3.png";
                break;
            case 6:
                str = "Nation/gq1.png";
                break;
            case 7:
                str = "Nation/gq7.png";
                break;
            case 8:
                str = "Nation/gq8.png";
                break;
        }
        return str;
    }
}

[System.Serializable]
public class RoleInfo
{
    public Role[] m_allRoleInfoList;
    public Role[] m_nsRoleInfoList;
    public Role[] m_rsRoleInfoList;
    public Role[] m_ssRoleInfoList;
}
