/*
 * Spawns a particle effect that carries resource icons from one UI element to another. The public
 * overloads take the two end points from transforms through UIRoot.ConvertToScreen and limit the
 * particle count to 20. The private overload then instantiates the particle prefab, places it,
 * sets its target and texture, and plays a sound for diamond icons.
 */
using System;
using UnityEngine;

public static class EffectHelper
{
    /// <summary>
    /// Both points go through the particle camera's ViewportToWorldPoint. The icon sprite's texture
    /// is used, or plain white if no sprite is found.
    /// </summary>
    static void CreateBoughtEffect(Vector3 startPoint, Vector3 endPoint, string iconId, int count)
    {
        GameObject go = ResLoader.Load<GameObject>("GUI/Other/ResourceCollectionParticles");
        go = GameObject.Instantiate(go);
        ParticleFlow flow = go.GetComponent<ParticleFlow>();
        ParticleSystem particles = go.GetComponentInChildren<ParticleSystem>();
        Renderer r = particles.GetComponent<Renderer>();
        particles.maxParticles = count;
        flow.InitializeIfNeeded();
        Vector3 start = UnitySingleton<UIRoot>.Instance.ParticleCamera.ViewportToWorldPoint(startPoint);
        
        go.transform.position = start;
        Sprite spr = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(iconId, true, false, "Particle");


        r.material.mainTexture = (spr != null) ? spr.texture : Texture2D.whiteTexture;
        flow.target = UnitySingleton<UIRoot>.Instance.ParticleCamera.ViewportToWorldPoint(endPoint);
        if (iconId.Contains("diamond"))
        {
            UnitySingleton<AppAudioSource>.Instance.PlayDiamondSound();
        }


    }
    /// <summary>
    /// Flies to the crafted-resource list when the craft tab is selected, otherwise to the raw
    /// list. The count is rounded up, so 2.3 gives 3 particles.
    /// </summary>
    public static void CreateResourceBoughtEffect(Transform targetTransform, string iconId, float count)
    {
        Transform toTransform;
        if (UnitySingleton<UIRoot>.Instance.ResourcesPanel.IsCraftSelected)
        {
            toTransform = UnitySingleton<UIRoot>.Instance.CraftedResourceListCreator.transform;
        }
        else
        {
            toTransform = UnitySingleton<UIRoot>.Instance.RawResourceListCreator.transform;
        }

        CreateBoughtEffect(targetTransform, toTransform, iconId, Mathf.CeilToInt(count));
    }
    public static void CreateBoughtEffect(Transform targetTransform, Transform toTransform, string iconId, float count = 1)
    {
        Vector3 target = toTransform.position;
        Vector3 endPoint = UnitySingleton<UIRoot>.Instance.ConvertToScreen(target);
        Vector3 viewPos = targetTransform.position;

        Vector3 screenPos = UnitySingleton<UIRoot>.Instance.ConvertToScreen(viewPos);

        // Example: a count of 57 gives 20 particles, and a count of 3 gives 3.
        CreateBoughtEffect(screenPos, endPoint, iconId, (int)Mathf.Min(MAX_PARTICLES_COUNT, count));
    }
    const int MAX_PARTICLES_COUNT = 20;

    /// <summary>
    /// Adds 1800 times the resource's last-step Count production, rounded to three decimals. An Add
    /// of 0.12345 gives 0.123 × 1800 = 221.4; with no matching result, 0 is added.
    /// </summary>
    public static void InstantBoostForResource(Effect resourceEffect)
    {
        EffectResults results = UnitySingleton<AutoFunctionsBehaviour>.Instance.getLastStepResults();
        EffectResult result = results.findEffect(resourceEffect.TargetId, "Count");
        float productionCount = result == null ? 0f : (float)Math.Round(result.Add, 3);
        CharpSingleton<InventoryBridge>.Instance.AddToInventory(resourceEffect.TargetId, productionCount * 1800);
    }
}
