/*
 * Holds Effect definitions and applies a single effect to the inventory through InventoryBridge.
 * It refuses any negative change that would push a count below zero.
 */
using System.Collections.Generic;

public sealed class EffectsKeeper : Keeper<EffectsKeeper, Effect>
{
    public string DebugDescription;

    public List<EffectResult> EffectResultsList; 

    // Try to apply effect 
    public bool TryUseEffect(Effect effect, bool needToAdd = true)
    {
        if (effect == null)
        {
            return false;
        }

        var effectResult = new EffectResult(effect);
        var res = InventoryBridge.Instance.GetById(effectResult.TargetId);

        // Only negative changes are checked. With a count of 3 and an Add of -5, 3 + -5 < 0, so
        // the call fails. A missing item also fails.
        if (effectResult.Add < 0)
        {
            if (res == null || (res.Count + effectResult.Add < 0))
            {
                return false;
            }
        }

        // Passing needToAdd as false performs only the affordability check.
        if (needToAdd)
        {
            InventoryBridge.Instance.AddToInventory(effectResult.TargetId, effectResult.Add);
        }

        return true;
    }
}
