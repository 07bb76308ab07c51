// Stand-in for Unity's texture enums (UnityEngine): TextureFormat, FilterMode, TextureWrapMode, SpriteMeshType.
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
}
