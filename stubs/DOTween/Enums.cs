// Stand-in for DOTween's enums and TweenCallback (DG.Tweening): Ease, LoopType, RotateMode.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    // The eases the game uses, and OutQuad, DOTween's default for tweeners.
    public enum Ease
    {
        Linear,
        OutSine,
        InQuad,
        OutQuad,
        OutQuart,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
