/*
 * Stores loaded Unity objects in a two-level map keyed by a type name and then a path; entries are
 * never removed, so cached objects stay referenced.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ResCache
{
  private static Dictionary<string, Dictionary<string, Object>> _cache =
    new Dictionary<string, Dictionary<string, Object>>();

  public static Object get(string type, string path)
  {
    var cacheForType = getCacheForType(type);

    Object cached;
    if (cacheForType.TryGetValue(path, out cached))
    {
      return cached;
    }

    return null;
  }

  public static void set(string type, string path, Object value)
  {
    var cacheForType = getCacheForType(type);
    cacheForType[path] = value;
  }

  /// <summary>
  /// Creates the inner map on first use, so even a get for an unknown type adds an empty entry.
  /// </summary>
  private static Dictionary<string, Object> getCacheForType(string type)
  {
    Dictionary<string, Object> cacheForType;

    if (!_cache.TryGetValue(type, out cacheForType))
    {
      cacheForType = new Dictionary<string, Object>();
      _cache.Add(type, cacheForType);
    }

    return cacheForType;
  }
}
