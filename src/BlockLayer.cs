/*
 * Keeps a static stack of blocking overlays: Show instantiates a prefab from Resources and its
 * Awake pushes it, while Remove pops the newest one and destroys it, after delay seconds when
 * delay is positive.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlockLayer : MonoBehaviour
{
    void Awake()
    {
        blocks.Add(this);
    }

    // An overlay destroyed otherwise, as by a scene change, leaves the stack too.
    void OnDestroy()
    {
        blocks.Remove(this);
    }

    public static void Show(string name = "Prefabs/BlockLayer2")
    {
        Instantiate(Resources.Load<BlockLayer>(name));
    }

    static System.Collections.Generic.List<BlockLayer> blocks = new System.Collections.Generic.List<BlockLayer>();

    public static void Remove(float delay = 0)
    {
        // With nothing shown, Remove does nothing.
        if (blocks.Count > 0)
        {
            var block = blocks[blocks.Count - 1];
            blocks.RemoveAt(blocks.Count - 1);

            if (delay > 0)
                Destroy(block.gameObject, delay);
            else
                Destroy(block.gameObject);
        }
    }
}
