/*
 * A character layer that swaps textures on a Bones2D armature. Each change loads a texture
 * asynchronously from resources and applies it to a named slot, either as a sprite frame or as a
 * sprite mesh. Each slot name remembers the asset path it last received, so replacing a slot's
 * texture disposes the previously loaded asset.
 */
using System;
using System.Collections.Generic;
using Bones2D;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.UI;

public class Player : BaseLayer
{
    public Armature armature;
    Dictionary<string, string> cacheAssets;


    protected override void Start()
    {
        base.Start();
        cacheAssets = new Dictionary<string, string>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Tracks the path currently applied to each slot. A new key is added, and a repeated identical
    /// path does nothing. A different path first disposes the old one: slot "hat" going from "a" to
    /// "b" frees "a" and stores "b".
    /// </summary>
    private void cache(string key, string value)
    {
        if (cacheAssets.ContainsKey(key))
        {
            if (cacheAssets[key] != value)
            {
                ResManager.Instance.DisposeAsset(cacheAssets[key], ResManager.AssetPath.eResource);
                cacheAssets[key] = value;
            }
        }
        else
        {
            cacheAssets.Add(key, value);
        }
    }

    /// <summary>
    /// The callback runs only after a successful load. When the asset comes back null, nothing is
    /// applied, cached or called back.
    /// </summary>
    public void ChangeClothByFrame(string urlPath, Armature armature, string changeName, Action cb = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.eTexture, ResManager.AssetPath.eResource, false), delegate(ResManager.Asset asset)
        {
            if (asset != null)
            {
                armature.ChangeSpriteFrame(changeName, asset.texture, null, true);
                cache(changeName, urlPath);
                if (cb != null)
                {
                    cb();
                }
            }
        }, null);
    }

    /// <summary>
    /// Same flow as ChangeClothByFrame, but the texture replaces the slot's sprite mesh instead of
    /// its frame.
    /// </summary>
    public void ChangeClothByMesh(string urlPath, Armature armature, string changeName, Action cb = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.eTexture, ResManager.AssetPath.eResource, false), delegate(ResManager.Asset asset)
        {
            if (asset != null)
            {
                armature.ChangeSpriteMesh(changeName, asset.texture, null, true);
                cache(changeName, urlPath);
                if (cb != null)
                {
                    cb();
                }

            }
        }, null);
    }
}
