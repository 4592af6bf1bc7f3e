using UnityEngine;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// Loads game assets by Resources path. Asset bundles are off in this build (see
/// Configuration.EnableAssetBundle), so every load goes through UnityEngine.Resources and the
/// bundle handles stay empty.
/// </summary>
public class ObjectLoader
{
    /// <summary>A downloaded asset bundle; none are downloaded while bundles are off.</summary>
    public class Bundle
    {
        public Object mainAsset;

        public void Unload(bool unloadAllLoadedObjects)
        {
            mainAsset = null;
        }
    }

    public static ObjectLoader instance = new ObjectLoader();

    public static Bundle ImageBundle;
    public static Bundle StoryImageBundle;
    public static Bundle resourceBundle;
    public static Bundle characterDataBundle = new Bundle();

    /// <summary>True while bundles are still being set up; input waits on it.</summary>
    public ReactiveProperty<bool> initCheck = new ReactiveProperty<bool>();

    private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

    public void ReLoadStoryBundle()
    {
        StoryImageBundle = new Bundle();
    }

    public void ReLoadCharacterDataBundle()
    {
        characterDataBundle = new Bundle();
    }

    public static Object Load(string path)
    {
        return Load(path, true);
    }

    /// <summary>
    /// Loads the asset at path: a data file when there is one, else by folder an image (Sprite,
    /// or Texture2D for story images), a sound, or a prefab. isCache keeps it for the next load.
    /// </summary>
    public static Object Load(string path, bool isCache)
    {
        Object asset;
        if (isCache && cache.TryGetValue(path, out asset) && asset != null)
        {
            return asset;
        }
        asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            asset = LoadByFolder(path);
        }
        if (isCache && asset != null)
        {
            cache[path] = asset;
        }
        return asset;
    }

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    public static T[] LoadAll<T>(string path) where T : Object
    {
        T asset = Resources.Load<T>(path);
        return asset == null ? new T[0] : new T[] { asset };
    }

    static Object LoadByFolder(string path)
    {
        string lower = path.Replace('\\', '/').ToLower();
        if (lower.StartsWith("data/"))
        {
            // A data file that is not there is missing, as in Unity (no placeholder).
            return null;
        }
        if (lower.StartsWith("storyimage/"))
        {
            return Resources.Load<Texture2D>(path);
        }
        if (lower.StartsWith("sound/") || lower.StartsWith("voicesound/"))
        {
            return Resources.Load<AudioClip>(path);
        }
        if (lower.Contains("image/"))
        {
            return Resources.Load<Sprite>(path);
        }
        return Resources.Load(path);
    }
}
