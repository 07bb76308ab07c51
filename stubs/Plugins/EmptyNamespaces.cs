// Stand-in for Spine (Spine.Unity, Spine.Unity.Examples) and DarkTonic.MasterAudio: the namespaces
// exist because a file imports them; no type of theirs is used.
namespace Spine.Unity
{
    internal static class Placeholder
    {
    }
}

namespace Spine.Unity.Examples
{
    internal static class Placeholder
    {
    }
}

namespace DarkTonic.MasterAudio
{
    internal static class Placeholder
    {
    }
}
