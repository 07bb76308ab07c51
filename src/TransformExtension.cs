using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// Sets only the z of localPosition.
    /// </summary>
    public static void SetLocalPosZ(this Transform transform, float z)
    {
        Vector3 pos = transform.localPosition;
        pos.z = z;
        transform.localPosition = pos;
    }
}
