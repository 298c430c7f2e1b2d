/*
 * Resolves sprite icons by item Id in one of two ways: loading the asset at a path from a lazily
 * built Id-to-path cache, or searching sprite atlases that are loaded with that cache.
 * GetSpriteById always builds the cache first, which also fills the four atlas arrays. It then
 * either loads by path or hands off to ReturnWithModificType, which picks an atlas and a naming
 * rule from the modification type. The path and rawResourceText fields are shared scratch state
 * that every lookup overwrites.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class GameResourcesKeeper : Keeper<GameResourcesKeeper, GameResource>
{
    protected override bool EnableSelfLoading => true;

    protected override bool EnableStaticLoading => true;

    private Sprite[] agesAtlas;
    private Sprite[] shopAtlas;
    private Sprite[] questsAtlas;
    private Sprite[] resourcesFullAtlas;


    private Dictionary<string, string> _pathsCache;

    /// <summary>
    /// Receives the result of each cache lookup; TryGetValue sets it to null when the Id is absent.
    /// </summary>
    private string path = string.Empty;

    private StringBuilder rawResourceText = new StringBuilder();
    /// <summary>
    /// With no modification type or "Particle", an Id like "big_wood" is looked up again as "wood".
    /// That second lookup replaces the first result, and the asset is loaded from the resulting
    /// path.
    /// </summary>
    public Sprite GetSpriteById(string Id, bool returnDefault = true, bool defaultSmall = false, string modificType = null)
    {
        //check for cache
        CreateCache();

        _pathsCache.TryGetValue(Id, out path); //do not return if false, we can find later with other atlases

        if ((modificType == null) || (modificType == "Particle"))
        {
            if (Id.Contains("big_"))
            {
                var str = Id.Replace("big_", string.Empty);
                _pathsCache.TryGetValue(str, out path);
            }

            return ResLoader.Load<Sprite>(path);
        }

        //if we have some modif specific resources, for example, tabs icons
        return ReturnWithModificType(modificType, Id, path);
    }

    private Sprite ReturnWithModificType(string modificType, string Id, string path, bool defaultSmall = false)
    {
        if (modificType.Contains("BoostTab_"))
        {
            return ReturnSpriteFormAtlas(Id, shopAtlas);
        }
        else if (modificType.Equals("QuestAtlas"))
        {
            return ReturnSpriteFormAtlas(GetNewIconId(Id), resourcesFullAtlas);
        }
        else if (modificType.Equals("Ages"))
        {
            // Takes the last '/' segment of the cached path, so "Icons/Ages/stone" searches the
            // ages atlas for "stone".
            var iconName = path.Split('/').Last();
            return ReturnSpriteFormAtlas(iconName, agesAtlas);
        }
        else if (modificType.Equals("Raw") ||
            modificType.Equals("Special")  ||
            modificType.Equals("Crafting") ||
            modificType.Equals("craft"))
        {
            // Builds the candidate name in the reused builder: Id "wood_ico" becomes
            // "icon_wood_big", which is tried first, then "icon_wood"; null is returned if neither
            // matches exactly.
            rawResourceText.Remove(0, rawResourceText.Length);
            rawResourceText.Append(Id);
            rawResourceText = rawResourceText.Replace("_ico", string.Empty);
            rawResourceText.Insert(0, "icon_");
            rawResourceText.Insert(rawResourceText.Length, "_big");
            for (int i = 0; i < resourcesFullAtlas.Length; i++)
            {
                if (CompareStringAndBuilder(resourcesFullAtlas[i].name, rawResourceText))
                    return resourcesFullAtlas[i];
            }

            // Replace removes every "_big" in the builder, not just the suffix added above.
            rawResourceText = rawResourceText.Replace("_big", string.Empty);
            for (int i = 0; i < resourcesFullAtlas.Length; i++)
            {
                if (CompareStringAndBuilder(resourcesFullAtlas[i].name, rawResourceText))
                    return resourcesFullAtlas[i];
            }
        }
        else if (modificType.Equals("Tech") || modificType.Equals("MultiTech"))
        {
            return ReturnTechSpriteFormAtlas(Id, resourcesFullAtlas);
        }
        else
        {
            return ReturnSpriteFormAtlas(GetNewIconId(Id), resourcesFullAtlas);
        }
        return null;
    }

    private string GetNewIconId(string id)
    {
        var str = id.Replace("_ico", string.Empty);
        str = "icon_" + str;
        return str;
    }

    private Sprite ReturnSpriteFormAtlas(string name, Sprite[] atlas)
    {
        for (int i = 0; i < atlas.Length; i++)
        {
            // Matching here ignores case under the current culture, unlike
            // CompareStringAndBuilder, which is exact.
            if (atlas[i].name.Equals(name, System.StringComparison.CurrentCultureIgnoreCase))
                return atlas[i];
        }
        return null;
    }

    /// <summary>
    /// Strips "_ico" and takes the first sprite whose name contains the rest, so atlas order
    /// decides between several partial matches.
    /// </summary>
    private Sprite ReturnTechSpriteFormAtlas(string name, Sprite[] atlas)
    {
        var str = name.Replace("_ico", string.Empty);
        for (int i = 0; i < atlas.Length; i++)
        {
            if (atlas[i].name.Contains(str))
                return atlas[i];
        }
        return null;
    }

    private void CreateCache()
    {
        // An empty cache counts as unbuilt, so if GetAllById("default") yields no items the
        // atlases are reloaded on every call.
        if (_pathsCache == null || _pathsCache.Count == 0)
        {
            LoadAtlases();
            _pathsCache = new Dictionary<string, string>();

            var allItems = GetAllById("default");
            foreach (var item in allItems)
            {
                // Indexer assignment lets a duplicate Id keep the last item's path instead of
                // throwing.
                _pathsCache[item.Id] = item.Path;
            }
        }
    }

    

    private void LoadAtlases()
    {
        agesAtlas = ResLoader.LoadAll<Sprite>("Icons/Ages/Header Icons/HeaderItemsAtlas");
        shopAtlas = ResLoader.LoadAll<Sprite>("Icons/Shop Icons/ShopIcons");
        questsAtlas = ResLoader.LoadAll<Sprite>("Icons/QuestImages/QuestLabel");
        resourcesFullAtlas = ResLoader.LoadAll<Sprite>("Icons/ResourcesAllAtlas/ResourcesAllAtlas");
    }

    /// <summary>
    /// Ordinal, case-sensitive comparison, done character by character against the builder.
    /// </summary>
    private bool CompareStringAndBuilder(string str, StringBuilder strBuild)
    {
        if (!str.Length.Equals(strBuild.Length))
            return false;

        for (int i = 0; i < strBuild.Length; i++)
        {
            if (!str[i].Equals(strBuild[i]))
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true for the listed modification names and for any name containing "BoostTab_"; a
    /// null name matches no case and yields false.
    /// </summary>
    private bool CheckAtlasesByModification(string modif)
    {
        switch (modif)
        {
            case "Jobs":
            case "Raw":
            case "Special":
            case "Ages":
            case "Tech":
            case string m when m.Contains("BoostTab_"):
            case "QuestAtlas":
            case "Building":
            case "Leader":
            case "Legacy":
            case "Military":
            case "Crafting":
            case "MultiTech":
                return true;
        }
        return false;
    }
}
