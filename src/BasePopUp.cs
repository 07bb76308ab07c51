/*
 * Runs a pop-up dialog's open and close sequence and owns the pictures it preloads. Start hides
 * input on the listed graphics, clears the mask and puts the container off-screen or at zero
 * scale, fades the mask in, waits for an optional view to finish preloading, then starts every
 * preload at once. Each LoadAsset coroutine bumps a shared counter, and the one that reaches the
 * total starts PreLoadComplete, which fires OnStart, animates the container in, restores input and
 * fires OnShow. Close plays the reverse and destroys the object, and OnDestroy frees the cached
 * sprites and textures.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class BasePopUp : MonoBehaviour
{
    /// <summary>
    /// Keys are the asset path, or for a Sprites folder the folder path plus "/" plus each sprite's
    /// name; filled by LoadAsset and emptied in OnDestroy.
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    /// <summary>
    /// Keyed by asset path; for a Sprites folder it holds the first sprite's texture, which is also
    /// the entry that marks the folder as already loaded.
    /// </summary>
    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
    public enum AnimType
    {
        TopToCenter,
        Scale,
    }

    /// <summary>
    /// TopToCenter slides the container from anchored Y 1200 down to 0, and Scale grows it from
    /// zero to one.
    /// </summary>
    public AnimType animType = AnimType.Scale;
    [Header("预加载的资源")]
    public BaseView checkViewLoaded;
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// Counts finished LoadAsset runs, including cached and failed ones, against m_loadTotal; the
    /// concurrent coroutines all run on Unity's main thread, so the increments don't interleave.
    /// </summary>
    private int m_loadIndex = 0;
    private int m_loadTotal = 0;
    public Graphic mask;
    public RectTransform container;
    public Graphic[] animDisables;
    public UnityEvent onStartEvent;
    public UnityEvent onShowEvent;
    public UnityEvent onCloseEvent;
    /// <summary>
    /// Set by Show; when present, the Scale animation starts the container at this point and
    /// returns it there on close.
    /// </summary>
    [HideInInspector]
    public Transform scaleCenter;

    /// <summary>
    /// World position captured in Start before the container is moved, used as the DOMove target
    /// when opening from scaleCenter.
    /// </summary>
    Vector3 m_ContainerPos;
    protected virtual IEnumerator Start()
    {
        m_ContainerPos = container.position;
        // Raycasts stay off on these graphics until the opening animation ends; null entries are
        // skipped here and when re-enabling.
        foreach (Graphic item in animDisables)
        {
            if (item != null)
            {
                item.raycastTarget = false;
            }
        }
        // The mask starts fully transparent and fades to half alpha over 0.4 seconds below.
        mask.color = new Color(0, 0, 0, 0);
        // 1200 is the same anchored Y that _Close slides back to.
        if (animType == AnimType.TopToCenter)
            container.anchoredPosition = new Vector2(container.anchoredPosition.x, 1200);
        else
            container.localScale = Vector3.zero;

        yield return mask.DOFade(0.5f, 0.4f).WaitForCompletion();

        // After the mask fade, the slide waits 0.1 seconds more and the scale animation 0.4
        // seconds.
        if (animType == AnimType.TopToCenter)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }

        // With no view assigned the loop is skipped; otherwise it polls once per frame until that
        // view reports isPreloaded.
        while (checkViewLoaded && !checkViewLoaded.isPreloaded)
        {
            yield return new WaitForEndOfFrame();
        }

        StartPreLoad();
    }

    public virtual void StartPreLoad()
    {
        // A null or empty array goes straight to PreLoadComplete with m_loadTotal left at zero;
        // otherwise every load starts in this same frame.
        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            m_loadTotal = preLoadTextures.Length;
            foreach (BasePageManager.Asset item in preLoadTextures)
            {
                StartCoroutine(LoadAsset(item));
            }
        }
        else
        {
            StartCoroutine(PreLoadComplete());
        }
    }

    /// <summary>
    /// Resources entries load through Resources, others are fetched with WWW from the
    /// streaming-assets path; a path already in the caches is not loaded again but is still
    /// counted.
    /// </summary>
    IEnumerator LoadAsset(BasePageManager.Asset asset)
    {
        if (asset.folder == BasePageManager.AssetPath.Resources)
        {
            switch (asset.type)
            {
                case BasePageManager.AssetType.Sprite:
                    if (loadedSprite.ContainsKey(asset.path) == false)
                    {
                        var request = Resources.LoadAsync<Sprite>(asset.path);
                        yield return request;
                        // If nothing exists at the path, the as-cast stores null, and that key
                        // then counts as cached.
                        if (request.isDone)
                        {
                            loadedSprite[asset.path] = request.asset as Sprite;
                        }
                    }
                    break;
                case BasePageManager.AssetType.Texture2D:
                    if (loadedTexture2D.ContainsKey(asset.path) == false)
                    {
                        var request = Resources.LoadAsync<Texture2D>(asset.path);
                        yield return request;
                        if (request.isDone)
                        {
                            loadedTexture2D[asset.path] = request.asset as Texture2D;
                        }
                    }
                    break;
                // LoadAll runs synchronously, so this case finishes without yielding; each sprite
                // is keyed as folder/name.
                case BasePageManager.AssetType.Sprites:
                    if (loadedTexture2D.ContainsKey(asset.path) == false)
                    {
                        Sprite[] sprites = Resources.LoadAll<Sprite>(asset.path);
                        for (int i = 0; i < sprites.Length; i++)
                        {
                            loadedSprite[asset.path + "/" + sprites[i].name] = sprites[i];
                        }
                        // A folder with no sprites records nothing, and is still counted below.
                        if (sprites.Length > 0)
                        {
                            loadedTexture2D[asset.path] = sprites[0].texture;
                        }
                    }
                    break;
                default:
                    break;
            }

            m_loadIndex++;
        }
        else
        {
            // Only Sprite and Texture2D paths are looked up in the caches before fetching.
            bool needLoad = true;
            if (asset.type == BasePageManager.AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(asset.path))
                {
                    needLoad = false;
                }
            }
            else if (asset.type == BasePageManager.AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(asset.path))
                {
                    needLoad = false;
                }
            }

            if (needLoad)
            {
                var request = new WWW(FileUtil.streamingAssetPath + asset.path);
                yield return request;
                if (request.error == null || request.error.Length == 0)
                {
                    switch (asset.type)
                    {
                        case BasePageManager.AssetType.Sprite:
                        case BasePageManager.AssetType.Texture2D:
                            Texture2D texture;
                            // readable picks the CPU-readable texture; otherwise the non-readable
                            // one is taken, which keeps no pixel copy in memory.
                            if (asset.readable)
                            {
                                texture = request.texture;
                            }
                            else
                            {
                                texture = request.textureNonReadable;
                            }
                            texture.wrapMode = (asset.warpMode == BasePageManager.Wrap.Repeat) ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
                            texture.filterMode = FilterMode.Bilinear;
                            // The texture is stored even for a Sprite entry, so that path ends up
                            // in both dictionaries and OnDestroy frees both.
                            loadedTexture2D[asset.path] = texture;

                            if (asset.type == BasePageManager.AssetType.Sprite)
                            {
                                // Uses the whole texture, the asset's pivot, 100 pixels per unit,
                                // no extrusion and the asset's mesh type.
                                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
                                loadedSprite[asset.path] = sprite;
                            }
                            break;
                    }
                }
                else
                {
                    // A failed fetch only prints the error; it is still counted below so the
                    // pop-up still opens.
                    print(request.error);
                }

                // The texture has already been taken out, so disposing the request doesn't affect
                // it.
                request.Dispose();
            }

            m_loadIndex++;
        }


        // With three assets, the run that finishes third sees 3 == 3, waits 0.1 seconds and starts
        // PreLoadComplete; the other two wait a frame and end.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(PreLoadComplete());
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

    }

    /// <summary>
    /// OnStart fires before the container animates in and OnShow after it has settled and input is
    /// back.
    /// </summary>
    IEnumerator PreLoadComplete()
    {
        OnStart();
        yield return new WaitForSeconds(0.05f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        if (animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(0, 0.6f)
                .SetEase(Ease.OutBack).WaitForCompletion();
        }
        else
        {
            // The container jumps to scaleCenter and moves back to its saved position while
            // scaling, both 0.8 seconds with OutQuart, so it seems to grow out of that point.
            if (scaleCenter)
            {
                container.position = scaleCenter.position;
                container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(1, 0.8f)
                .SetEase(Ease.OutQuart).WaitForCompletion();
        }



        foreach (Graphic item in animDisables)
        {
            if (item != null)
            {
                item.raycastTarget = true;
            }
        }

        OnShow();
    }

    /// <summary>
    /// On success, a centered full-rect sprite is made from the downloaded texture and the callback
    /// gets the texture; on failure it gets null, and the old sprite has still been removed.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, System.Action<Texture2D> callBack = null)
    {
        using (WWW request = new WWW(FileUtil.streamingAssetPath + url))
        {
            yield return request;

            if (request.isDone)
            {
                if (sr)
                {
                    // Packed sprites share an atlas texture, so they are only unassigned, never
                    // destroyed.
                    if (sr.sprite && sr.sprite.packed == false && sr.sprite.texture)
                    {
                        DestroyImmediate(sr.sprite.texture, false);
                        DestroyImmediate(sr.sprite, false);
                    }
                    else
                        sr.sprite = null;
                }
                if (request.error == null || request.error.Length == 0)
                {
                    Texture2D texture = request.textureNonReadable;
                    texture.wrapMode = TextureWrapMode.Clamp;

                    if (sr)
                    {
                        sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                    }

                    // The texture is named after its url, which lets a callback tell which file it
                    // came from.
                    texture.name = url;
                    if (callBack != null)
                        callBack(texture);
                }
                else
                {
                    if (callBack != null)
                        callBack(null);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the SpriteRenderer version, plus SetNativeSize so the Image takes the texture's
    /// pixel size.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image sr, System.Action<Texture2D> callBack = null)
    {
        using (WWW request = new WWW(FileUtil.streamingAssetPath + url))
        {
            yield return request;

            if (request.isDone)
            {
                if (sr)
                {
                    if (sr.sprite && sr.sprite.packed == false && sr.sprite.texture)
                    {
                        DestroyImmediate(sr.sprite.texture, false);
                        DestroyImmediate(sr.sprite, false);
                    }
                    else
                        sr.sprite = null;
                }
                if (request.error == null || request.error.Length == 0)
                {
                    Texture2D texture = request.textureNonReadable;
                    texture.wrapMode = TextureWrapMode.Clamp;

                    if (sr)
                    {
                        sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                        sr.SetNativeSize();
                    }


                    texture.name = url;
                    if (callBack != null)
                        callBack(texture);
                }
                else
                {
                    if (callBack != null)
                        callBack(null);
                }
            }
        }
    }

    /// <summary>
    /// Assigns the texture straight to the RawImage, no sprite involved.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, System.Action<Texture2D> callBack = null)
    {
        using (WWW request = new WWW(FileUtil.streamingAssetPath + url))
        {
            yield return request;

            if (request.isDone)
            {
                // The old texture is destroyed only when a new one has loaded to replace it; a
                // failed load leaves the RawImage as it was.
                if (sr && sr.texture && (request.error == null || request.error.Length == 0))
                {
                    DestroyImmediate(sr.texture, false);
                }
                if (request.error == null || request.error.Length == 0)
                {
                    Texture2D texture = request.textureNonReadable;
                    texture.wrapMode = TextureWrapMode.Clamp;

                    if (sr)
                    {
                        sr.texture = texture;
                    }

                    texture.name = url;
                    if (callBack != null)
                        callBack(texture);
                }
                else
                {
                    if (callBack != null)
                        callBack(null);
                }
            }
        }
    }

    /// <summary>
    /// Loads without assigning it anywhere; the texture is not cached here, so OnDestroy won't free
    /// it and the callback's owner must.
    /// </summary>
    protected IEnumerator LoadTexture(string url, System.Action<Texture2D> callBack = null)
    {
        using (WWW request = new WWW(FileUtil.streamingAssetPath + url))
        {
            yield return request;

            if (request.isDone)
            {
                if (request.error == null || request.error.Length == 0)
                {
                    Texture2D texture = request.textureNonReadable;
                    texture.wrapMode = TextureWrapMode.Clamp;
                    texture.name = url;

                    if (callBack != null)
                        callBack(texture);
                }
                else
                {
                    if (callBack != null)
                        callBack(null);
                }
            }
        }
    }

    /// <summary>
    /// An override that skips the base call also skips onStartEvent.
    /// </summary>
    protected virtual void OnStart()
    {
        onStartEvent.Invoke();
    }

    protected virtual void OnShow()
    {
        onShowEvent.Invoke();
    }

    public virtual void Close()
    {
        StartCoroutine(_Close());
    }

    IEnumerator _Close()
    {
        // The block layer stays up from before the 0.5 second pause until the mask has faded out.
        BlockLayer.Show("Prefabs/BlockLayer2");
        yield return new WaitForSeconds(0.5f);
        if (animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(1200, 0.6f)
                .SetEase(Ease.InBack).WaitForCompletion();
        }
        else
        {
            // Mirrors the opening: shrinking to zero while moving toward scaleCenter, and the wait
            // is on the scale tween.
            if (scaleCenter)
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            yield return container.DOScale(0, 0.6f)
                .SetEase(Ease.OutQuart).WaitForCompletion();
        }

        yield return mask.DOFade(0, 0.35f).WaitForCompletion();
        BlockLayer.Remove();
        OnClose();
        // Destroying the object runs OnDestroy, which frees the preloaded pictures.
        Destroy(gameObject);
    }

    protected virtual void OnClose()
    {
        onCloseEvent.Invoke();
    }

    /// <summary>
    /// 自动释放不使用的图片资源占用的内存
    /// 销毁的时候自动释放
    /// </summary>
    protected virtual void OnDestroy()
    {
        // What the Resources entries loaded belongs to the project and is left alive; only what
        // was made from packaged files is destroyed.
        BasePageManager.RemoveResourcesAssets(preLoadTextures, loadedSprite, loadedTexture2D);
        // Only sprites covering their whole texture are destroyed; sliced sprites share an atlas
        // texture.
        foreach (Sprite item in loadedSprite.Values)
        {
            //切片的图片不要释放
            if (item != null)
                if (item.textureRect.width == item.texture.width)
                    if (item.textureRect.height == item.texture.height)
                        DestroyImmediate(item);
        }

        // Every texture left is destroyed, so those pictures must not be used after this dialog is
        // gone.
        foreach (Texture2D item in loadedTexture2D.Values)
        {
            if (item != null)
                DestroyImmediate(item);
        }

        // Emptying both caches keeps later lookups from finding destroyed objects.
        loadedSprite.Clear();
        loadedTexture2D.Clear();
    }

    /// <summary>
    /// Loads the prefab at this Resources path, puts it under the object tagged Canvas and passes
    /// scaleCenter on before its Start runs; returns the requested component, or null when the
    /// prefab lacks it.
    /// </summary>
    public static T Show<T>(string name, Transform scaleCenter = null)
    {
        Transform popUp = Instantiate(Resources.Load<Transform>(name));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        // SetParent keeps world position by default, so local scale and position are reset right
        // after.
        popUp.SetParent(canvas.transform);
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;

        var layer = popUp.GetComponent<BasePopUp>();

        if (layer)
        {
            layer.scaleCenter = scaleCenter;
        }

        return popUp.GetComponent<T>();
    }
}
