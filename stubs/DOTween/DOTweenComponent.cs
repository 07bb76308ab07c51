// Stand-in for DOTween's hidden driver and its namespaces (DG.Tweening.Core, .Plugins, .Plugins.Options).
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // The "[DOTween]" object's component: each frame advances every live tween by the game's
    // (time-scaled) delta time. Tweens made in a frame start moving on the next frame.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            float dt = Time.deltaTime;
            int frame = Time.frameCount;
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                if (!t.active || t.isSequenced || t.createdFrame == frame)
                {
                    continue;
                }
                try
                {
                    t.Step(dt);
                }
                catch (Exception e)
                {
                    // Safe mode: a tween that fails (a missing target, say) is killed, not rethrown.
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e);
                    t.active = false;
                }
            }
            DOTween.tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Plugins
{
    // Files import this namespace; nothing in it is used.
    internal static class PluginsNamespace
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Files import this namespace; nothing in it is used.
    internal static class OptionsNamespace
    {
    }
}
