/*
 * Loads assets from Resources through ResCache, keyed by the generic type's name, so the same path
 * loaded as two types is cached twice.
 */
using UnityEngine;

public static class ResLoader
{
    public static T Load<T>(string path) where T : Object
    {
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogError("path IsNullOrEmpty");
            return null;
        }

        string type = typeof(T).Name;
        Object res = ResCache.get(type, path);
        if (res != null)
        {
            return (T)res;
        }

        Debug.LogFormat("Resources.Load<{0}>({1})", typeof(T).Name, path);
        T asset = Resources.Load<T>(path);

        // Null results are not cached, so a missing asset calls Resources.Load again on each
        // request.
        if (asset != null)
        {
            ResCache.set(type, path, asset);
        }

        return asset;
    }

    public static T[] LoadAll<T>(string path) where T : Object
    {
        Debug.LogFormat("Resources.LoadAll<{0}>({1})", typeof(T).Name, path);
        return Resources.LoadAll<T>(path);
    }
}
