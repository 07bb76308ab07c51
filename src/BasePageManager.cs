/*
 * Preloads a page's listed images into static dictionaries keyed by path, then frees them when the
 * page goes away. StartPreLoad starts one LoadAsset coroutine per entry. Each coroutine reads from
 * Resources or downloads from the streaming assets folder, skips a path already present and counts
 * itself done; the one that reaches the total calls PreLoadComplete. Entries marked cache go to
 * the cached stores, kept until DestroyCached; the rest go to the loaded stores, which OnDestroy
 * empties. Both release paths first drop Resources entries through RemoveResourcesAssets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BasePageManager : MonoBehaviour {
    public enum AssetPath {StreamingAssets,Resources}
    public enum AssetType {Sprite,Texture2D,Sprites}
    public enum Wrap {Clamp,Repeat}

    /// <summary>
    /// The four stores are static, so every page manager shares them: a path loaded by one page is
    /// skipped by the next, and DestroyLoaded on any page empties the loaded stores for all of
    /// them.
    /// </summary>
    public static Dictionary<string,Sprite> loadedSprite=new Dictionary<string, Sprite>();
    public static Dictionary<string,Texture2D> loadedTexture2D=new Dictionary<string, Texture2D>();

    /// <summary>
    /// Filled only by entries with cache set; nothing here is freed until DestroyCached is called.
    /// </summary>
    public static Dictionary<string,Sprite> cachedSprite=new Dictionary<string, Sprite>();
    public static Dictionary<string,Texture2D> cachedTexture2D=new Dictionary<string, Texture2D>();
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();
    public AudioClip bgMusic;

    [System.Serializable]
    public class Asset{
        public string path;
        public AssetPath folder;
        public AssetType type;
        public SpriteMeshType meshType = SpriteMeshType.FullRect;
        public bool readable;
        public bool cache;
        public Wrap warpMode;
        public Vector2 pivot = Vector2.one * 0.5f;
    }
    

    [Header("预加载的资源")]
    public Asset[] preLoadTextures;
    /// <summary>
    /// Counts finished LoadAsset coroutines against m_loadTotal; it starts at zero and only goes
    /// up.
    /// </summary>
    int m_loadIndex;
    int m_loadTotal;

    bool m_preLoaded;


    public bool preLoaded {
        get {
            return m_preLoaded;
        }
    }


    /// <summary>
    /// All coroutines start in this one call, so loads run side by side and finish in any order; a
    /// null or empty list completes before this returns.
    /// </summary>
    public virtual void StartPreLoad(){
        Debug.Log ("-> StartPreLoad");
        if (preLoadTextures!=null&&preLoadTextures.Length>0) {
            m_loadTotal=preLoadTextures.Length;
            foreach (var item in preLoadTextures) {
                StartCoroutine (LoadAsset (item));
            }
        } else {
            PreLoadComplete ();
        }
    }

    /// <summary>
    /// The caller's list is extended and becomes the new array, so added assets come first; call
    /// this before StartPreLoad for them to be loaded and counted.
    /// </summary>
    public void AddPreloadAssets(List<Asset> assets){
        assets.AddRange (preLoadTextures);
        preLoadTextures = assets.ToArray();
    }

    /// <summary>
    /// Stores one asset under its path, then counts itself done; a failed load stores nothing but
    /// still counts, so completion is still reached.
    /// </summary>
    IEnumerator LoadAsset(Asset asset){
        if (asset.folder == AssetPath.Resources) {
            switch (asset.type) {
                case AssetType.Texture2D:
                    if (asset.cache) {
                        if(!cachedTexture2D.ContainsKey(asset.path)){
                            // A missing path makes the request asset null, and that null is stored
                            // under the key, so the path then counts as present.
                            ResourceRequest request = Resources.LoadAsync<Texture2D> (asset.path);
                            yield return request;
                            if(request.isDone){
                                cachedTexture2D[asset.path]=request.asset as Texture2D;
                            }
                        }
                    } else {
                        if(!loadedTexture2D.ContainsKey(asset.path)){
                            ResourceRequest request = Resources.LoadAsync<Texture2D> (asset.path);
                            yield return request;
                            if(request.isDone){
                                loadedTexture2D[asset.path]=request.asset as Texture2D;
                            }
                        }
                    }
                    break;
                case AssetType.Sprite:
                    if (asset.cache) {
                        if(!cachedSprite.ContainsKey(asset.path)){
                            ResourceRequest request = Resources.LoadAsync<Sprite> (asset.path);
                            yield return request;
                            if(request.isDone){
                                cachedSprite[asset.path]=request.asset as Sprite;
                            }
                        }
                    } else {
                        if(!loadedSprite.ContainsKey(asset.path)){
                            ResourceRequest request = Resources.LoadAsync<Sprite> (asset.path);
                            yield return request;
                            if(request.isDone){
                                loadedSprite[asset.path]=request.asset as Sprite;
                            }
                        }
                    }
                    
                    break;
                case AssetType.Sprites:
                    if (asset.cache) {
                        // The texture store marks a sheet as loaded. Sprite keys add the
                        // sub-sprite name: path "ui/icons" with sprites "a" and "b" gives
                        // "ui/icons/a" and "ui/icons/b", and the sheet texture goes under
                        // "ui/icons". An empty result stores nothing, so the sheet is read again
                        // next time.
                        if (!cachedTexture2D.ContainsKey (asset.path)) {
                            Sprite[] sprites = Resources.LoadAll<Sprite> (asset.path);
                            for (int i = 0; i < sprites.Length; i++) {
                                cachedSprite [asset.path + "/" + sprites [i].name] = sprites [i];
                            }
                            if (sprites.Length > 0) {
                                cachedTexture2D [asset.path] = sprites [0].texture;
                            }
                        }
                    } else {
                        if (!loadedTexture2D.ContainsKey (asset.path)) {
                            Sprite[] sprites = Resources.LoadAll<Sprite> (asset.path);
                            for (int i = 0; i < sprites.Length; i++) {
                                loadedSprite [asset.path + "/" + sprites [i].name] = sprites [i];
                            }
                            if (sprites.Length > 0) {
                                loadedTexture2D [asset.path] = sprites [0].texture;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        } else {
            // Only Texture2D and Sprite entries can be found already present; a Sprites entry is
            // always downloaded, and the switch below stores nothing for it.
            var need = true;
            if (asset.cache) {
                if (asset.type == AssetType.Texture2D) {
                    if (cachedTexture2D.ContainsKey (asset.path))
                        need = false;
                } else if (asset.type == AssetType.Sprite) {
                    if (cachedSprite.ContainsKey (asset.path))
                        need = false;
                }
            } else {
                if (asset.type == AssetType.Texture2D) {
                    if (loadedTexture2D.ContainsKey (asset.path))
                        need = false;
                } else if(asset.type == AssetType.Sprite) {
                    if (loadedSprite.ContainsKey (asset.path))
                        need = false;
                }
            }
            if (need) {
                WWW www = new WWW (FileUtil.streamingAssetPath + asset.path);
                yield return www;
                if (string.IsNullOrEmpty (www.error)) {
                    switch (asset.type) {
                        case AssetType.Texture2D:
                        case AssetType.Sprite:
                            Texture2D texture;
                            // The readable texture keeps a CPU-side copy of its pixels, while the
                            // non-readable one does not.
                            if (asset.readable) {
                                texture = www.texture;
                            } else {
                                texture = www.textureNonReadable;
                            }
                            texture.wrapMode = asset.warpMode==Wrap.Clamp?TextureWrapMode.Clamp:TextureWrapMode.Repeat;
                            texture.filterMode = FilterMode.Bilinear;
                            // A Sprite entry also stores its texture under the same path, so the
                            // destroy methods free that texture along with the sprite.
                            if (asset.cache) {
                                cachedTexture2D [asset.path] = texture;
                            } else {
                                loadedTexture2D [asset.path] = texture;
                            }
                            if (asset.type == AssetType.Sprite) {//归一化 图集可尝试顶点优化
                                // The sprite covers the whole texture, at 100 pixels per unit with
                                // no extrusion, and the destroy methods test for that full-rect
                                // shape.
                                var sprite = UnityEngine.Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
                                if (asset.cache) {
                                    cachedSprite [asset.path] = sprite;
                                } else {
                                    loadedSprite [asset.path] = sprite;
                                }

                            }
                            break;
                        default:
                            break;
                    }
                } else {
                    // The error is only printed; nothing is stored for the path.
                    print (www.error);
                }
                www.Dispose ();
            } 
        }
        // Resources entries that are already stored reach this point without yielding, inside the
        // StartPreLoad call itself.
        m_loadIndex++;
        // With three assets, whichever finishes third finds the count equal to the total, waits
        // 0.1 seconds and calls PreLoadComplete.
        if (m_loadIndex == m_loadTotal) {
            yield return new WaitForSeconds (0.1f);
            PreLoadComplete ();
        } else {
            yield return new WaitForEndOfFrame ();
        }
    }



    /// <summary>
    /// Overrides should call this base method, or preLoaded stays false and the background music
    /// does not start.
    /// </summary>
    protected virtual void PreLoadComplete(){
        Debug.Log ("=> PreLoadComplete");
        m_preLoaded = true;
        if (bgMusic) {
            AudioManager.Instance.PlayBgMusic (bgMusic, true);
        }
    }



    protected virtual void displayPreLoadTextures(){
    }

    /// <summary>
    /// Only the loaded stores are freed with the page; the cached stores outlive it.
    /// </summary>
    protected virtual void OnDestroy(){
        DestroyLoaded ();
    }

    public void DestroyLoaded(){
        // Must run before the destroy loops so that Resources objects from this page's list are
        // not destroyed.
        RemoveResourcesAssets (preLoadTextures, loadedSprite, loadedTexture2D);
        foreach (var sprite in loadedSprite.Values) {
            if (sprite != null) {
                // Only sprites that cover their whole texture are destroyed here, which is how
                // sprites made from a single file are identified. Sprites cut from a sheet are
                // left alone, like the sheet's texture, which Resources loaded.
                if (sprite.textureRect.width == sprite.texture.width && sprite.textureRect.height == sprite.texture.height) {
                    DestroyImmediate (sprite);
                }
            }
        }
        // All remaining textures are destroyed, including the textures behind the sprites
        // destroyed above.
        foreach (var texture in loadedTexture2D.Values) {
            if (texture != null) {
                DestroyImmediate (texture);
            }
        }
        // Clearing empties the stores, so a later load of the same path fetches the asset again.
        loadedSprite.Clear ();
        loadedTexture2D.Clear ();
    }

    public void DestroyCached(){
        RemoveResourcesAssets (preLoadTextures, cachedSprite, cachedTexture2D);
        foreach (var sprite in cachedSprite.Values) {
            if (sprite != null) {
                // Same whole-texture test as in DestroyLoaded.
                if (sprite.textureRect.width == sprite.texture.width && sprite.textureRect.height == sprite.texture.height) {
                    DestroyImmediate (sprite);
                }
            }
        }
        foreach (var texture in cachedTexture2D.Values) {
            if (texture != null) {
                DestroyImmediate (texture);
            }
        }
        cachedSprite.Clear ();
        cachedTexture2D.Clear ();
    }

    /// <summary>
    /// Takes out of the stores what the Resources entries of assets put there: those are the
    /// project's own assets, which Unity refuses to destroy and frees itself once unused. What is
    /// left was made from packaged files, for the caller to destroy.
    /// </summary>
    public static void RemoveResourcesAssets(Asset[] assets, Dictionary<string,Sprite> sprites, Dictionary<string,Texture2D> textures){
        // A null list removes nothing and leaves every entry to the caller's destroy loops.
        if (assets == null)
            return;
        foreach (var asset in assets) {
            if (asset.folder == AssetPath.Resources) {
                // Both stores are cleared by path because a Sprites entry put its texture under
                // the bare path.
                sprites.Remove (asset.path);
                textures.Remove (asset.path);
                if (asset.type == AssetType.Sprites) {
                    // The sheet is loaded again only to list its sub-sprite names, which make up
                    // the "path/name" keys.
                    foreach (var sprite in Resources.LoadAll<Sprite> (asset.path)) {
                        sprites.Remove (asset.path + "/" + sprite.name);
                    }
                }
            }
        }
    }
}
