using UnityEngine;

/// <summary>
/// A tool that can be locked: id keys its video unlock, lockType says how it unlocks
/// (UnlockManager.GetToolUnlockStatus / SaveToolUnlock).
/// </summary>
public class BaseTool : MonoBehaviour
{
    public enum LockType
    {
        None,
        Iap,
        Video,
    }

    public string id;
    public LockType lockType;
}
