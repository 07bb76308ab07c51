/// <summary>
/// Holds asset path strings for facial parts plus a type index.
/// </summary>
public struct NewFacePath
{
    public string faceIcon;
    public string ear;

    public string eye;
    public string nose, face;
    public int typeIndex;
}
