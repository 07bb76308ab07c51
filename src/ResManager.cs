using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the game's images by relative url ("game/Stage1/brow_01.png"). Both paths read the file
/// under StreamingAssets; eResource first tries Resources (url without extension). Files read
/// are kept until DisposeAsset, so a url reads once. The callback runs at once, with
/// null when the image is not there.
/// </summary>
public class ResManager
{
    public enum AssetType
    {
        eTexture,
    }

    public enum AssetPath
    {
        eResource,
        eStreamingAssets,
    }

    public class Asset
    {
        public string url;
        public AssetType type;
        public AssetPath path;
        public bool mipmap;
        public Texture2D texture;

        public Asset(string url, AssetType type, AssetPath path, bool mipmap = true)
        {
            this.url = url;
            this.type = type;
            this.path = path;
            this.mipmap = mipmap;
        }
    }

    /// <summary>
    /// A url prefix that WWW reads: the StreamingAssets folder, ending with a slash.
    /// </summary>
    public static string streamingAssetPath = "file://" + Application.streamingAssetsPath + "/";

    private static ResManager m_Instance;
    private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    public static ResManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ResManager();
            }
            return m_Instance;
        }
    }

    public void LoadAsset(Asset asset, Action<Asset> onLoaded, Action<float> onProgress = null)
    {
        string key = asset.path + ":" + asset.url;
        Texture2D tex = null;
        if (asset.path == AssetPath.eResource && !string.IsNullOrEmpty(asset.url))
        {
            tex = Resources.Load<Texture2D>(Path.ChangeExtension(asset.url, null));
        }
        if (tex == null && (!textures.TryGetValue(key, out tex) || tex == null))
        {
            tex = LoadFile(asset);
            if (tex != null)
            {
                textures[key] = tex;
            }
        }
        asset.texture = tex;
        if (onProgress != null)
        {
            onProgress(1);
        }
        if (onLoaded != null)
        {
            onLoaded(tex != null ? asset : null);
        }
    }

    public void DisposeAsset(string url, AssetPath path)
    {
        string key = path + ":" + url;
        Texture2D tex;
        if (textures.TryGetValue(key, out tex))
        {
            textures.Remove(key);
            if (tex != null)
            {
                UnityEngine.Object.Destroy(tex);
            }
        }
    }

    private Texture2D LoadFile(Asset asset)
    {
        if (string.IsNullOrEmpty(asset.url))
        {
            return null;
        }
        string file = Path.Combine(Application.streamingAssetsPath, asset.url);
        if (!File.Exists(file))
        {
            Debug.Log("ResManager: no image at " + file);
            return null;
        }
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, asset.mipmap);
        if (!tex.LoadImage(File.ReadAllBytes(file)))
        {
            Debug.Log("ResManager: cannot decode " + file);
            return null;
        }
        tex.name = Path.GetFileNameWithoutExtension(asset.url);
        return tex;
    }
}
