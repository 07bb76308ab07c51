using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseView : MonoBehaviour {
    [Header("预加载的资源")]
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// Filled by LoadAsset and emptied in OnDestroy, which destroys the sprites it built itself.
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Count of preload coroutines past their load step; the coroutine that makes it equal
    /// m_loadTotal is the one that finishes the preload.
    /// </summary>
    private int m_loadIndex;
    private int m_loadTotal;
    #region 预加载资源结束事件
    public event Action OnPreloaded;
    private bool m_IsPreLoaded;
    public bool isPreloaded {
        get { return m_IsPreLoaded; }
    }
    #endregion
    #region 公用函数
    /// <summary>
    /// With a null or empty list, completion is raised synchronously inside this call, so subscribe
    /// to OnPreloaded first or check isPreloaded afterwards. Otherwise all coroutines start
    /// together and may finish in any order.
    /// </summary>
    public virtual void StartPreLoad() {
        if (preLoadTextures != null && preLoadTextures.Length > 0) {
            m_loadTotal = preLoadTextures.Length;
            foreach (var asset in preLoadTextures) {
                StartCoroutine(LoadAsset(asset));
            }
        } else
            PreLoadComplete();
    }
    IEnumerator LoadAsset(BasePageManager.Asset asset) {
        if (asset.folder == BasePageManager.AssetPath.Resources) {
            switch (asset.type) {
            case BasePageManager.AssetType.Texture2D:
                // A path already cached is not loaded again, but it still counts toward the total
                // below.
                if (!loadedTexture2D.ContainsKey(asset.path)) {
                    var resourceRequest = Resources.LoadAsync(asset.path, typeof(Texture2D));
                    yield return resourceRequest;
                    // If nothing exists at the path, the cast yields null and null is cached under
                    // that path.
                    if (resourceRequest.isDone)
                        loadedTexture2D[asset.path] = resourceRequest.asset as Texture2D;
                }
                break;

            case BasePageManager.AssetType.Sprite:
                if (!loadedSprite.ContainsKey(asset.path)) {
                    var resourceRequest = Resources.LoadAsync(asset.path, typeof(Sprite));
                    yield return resourceRequest;
                    if (resourceRequest.isDone)
                        loadedSprite[asset.path] = resourceRequest.asset as Sprite;
                }
                break;

            // For a sheet, each sprite is keyed as "path/spriteName" and the shared texture as
            // "path". An empty LoadAll result records nothing, and is still counted.
            case BasePageManager.AssetType.Sprites:
                // A sheet counts as loaded when its texture key exists; a sheet with no sprites
                // never gets one, so it is looked up again on a later preload.
                if (!loadedTexture2D.ContainsKey(asset.path)) {
                    var sprites = Resources.LoadAll<Sprite>(asset.path);
                    for (int i = 0; i < sprites.Length; i++) {
                        loadedSprite[asset.path + "/" + sprites[i].name] = sprites[i];
                    }
                    if (sprites.Length > 0)
                        loadedTexture2D[asset.path] = sprites[0].texture;
                }
                break;
            default:
                break;
            }
            m_loadIndex++;
        } else {
            // Only Texture2D and Sprite can be skipped as cached; any other type is fetched, but
            // the switch below stores nothing for it.
            bool needLoad = true;
            if (asset.type == BasePageManager.AssetType.Texture2D) {
                if (loadedTexture2D.ContainsKey(asset.path))
                    needLoad = false;
            } else if (asset.type == BasePageManager.AssetType.Sprite) {
                if (loadedSprite.ContainsKey(asset.path))
                    needLoad = false;
            }
            if (needLoad) {
                WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
                yield return www;
                // A null or empty error string is treated as success.
                if (www.error == null || www.error.Length == 0) {
                    switch (asset.type) {
                    case BasePageManager.AssetType.Texture2D:
                        Texture2D tex = null;
                        // Readable keeps a CPU-side copy of the pixels; textureNonReadable gives a
                        // texture without one.
                        if (asset.readable) {
                            tex = www.texture;
                        } else {
                            tex = www.textureNonReadable;
                        }
                        tex.wrapMode = asset.warpMode == BasePageManager.Wrap.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
                        tex.filterMode = FilterMode.Bilinear;
                        loadedTexture2D[asset.path] = tex;
                        break;

                    case BasePageManager.AssetType.Sprite:
                        Texture2D texture = null;
                        if (asset.readable) {
                            texture = www.texture;
                        } else {
                            texture = www.textureNonReadable;
                        }
                        texture.wrapMode = asset.warpMode == BasePageManager.Wrap.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
                        texture.filterMode = FilterMode.Bilinear;
                        // The sprite's texture is cached under the same path, so OnDestroy
                        // destroys it too.
                        loadedTexture2D[asset.path] = texture;
                        // The rect covers the whole texture, at 100 pixels per unit and no
                        // extrusion; that full-size rect is what OnDestroy uses to pick this
                        // sprite for destruction.
                        Sprite sprite = Sprite.Create(texture,
                                                      new Rect(0, 0, texture.width, texture.height),
                                                      asset.pivot,
                                                      100.0f,
                                                      0U,
                                                      asset.meshType);
                        loadedSprite[asset.path] = sprite;
                        break;
                    }
                } else
                    print(www.error);
                www.Dispose();
            }
            m_loadIndex++;
        }

        // With three assets, the third coroutine to count raises the index from 2 to 3; that
        // matches the total, so only it goes on to complete the preload.
        if (m_loadIndex == m_loadTotal) {
            yield return new WaitForSeconds(0.1f);
            PreLoadComplete();
        } else
            yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// The flag is set before the event, so handlers already see isPreloaded as true.
    /// </summary>
    protected virtual void PreLoadComplete() {
        m_IsPreLoaded = true;
        if (OnPreloaded != null)
            OnPreloaded();
    }
    /// <summary>
    /// What the Resources entries loaded belongs to the project and is left alive. Of the rest,
    /// only sprites that cover their whole texture are destroyed, which are the ones built by
    /// Sprite.Create above, and every texture.
    /// </summary>
    protected virtual void OnDestroy() {
        BasePageManager.RemoveResourcesAssets(preLoadTextures, loadedSprite, loadedTexture2D);
        // A sheet sprite of 64x64 cut from a 512x512 texture fails the size test and is left
        // alone; a Sprite.Create sprite at 512x512 passes it.
        foreach (var item in loadedSprite.Values) {
            if (item != null) {
                if (item.textureRect.width == item.texture.width
                    && item.textureRect.height == item.texture.height)
                    DestroyImmediate(item);
            }
        }
        foreach (var item in loadedTexture2D.Values) {
            if (item != null)
                DestroyImmediate(item);
        }
        // Clearing drops the now-destroyed entries, so later lookups find nothing rather than dead
        // objects.
        loadedSprite.Clear();
        loadedTexture2D.Clear();
    }
    #endregion

    #region 加载资源
    /// <summary>
    /// The old sprite is removed once the request finishes, before the error check, so on failure
    /// the renderer is left empty and the callback gets null. On success, a new sprite with a
    /// centred pivot at 100 pixels per unit wraps the loaded texture.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null) {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone) {
            if (sr) {
                // An unpacked sprite is destroyed along with its texture; a packed sprite, or a
                // null one, is only unassigned.
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                } else {
                    sr.sprite = null;
                }
            }
            if (www.error == null || www.error.Length == 0) {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                if (sr)
                    sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                // The texture is named after its url, so a caller can tell which load produced it.
                tex.name = url;
                if (callBack != null)
                    callBack(tex);
            } else {
                if (callBack != null)
                    callBack(null);
            }
        }
        www.Dispose();
    }
    /// <summary>
    /// Like LoadSpriteAndReplace but without a renderer; the texture handed to the callback belongs
    /// to the caller, and nothing here destroys it.
    /// </summary>
    protected IEnumerator LoadTexture(string url, Action<Texture2D> callBack = null) {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone) {
            if (www.error == null || www.error.Length == 0) {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.name = url;
                if (callBack != null)
                    callBack(tex);
            } else {
                if (callBack != null)
                    callBack(null);
            }
        }
        www.Dispose();
    }
    #endregion
}
