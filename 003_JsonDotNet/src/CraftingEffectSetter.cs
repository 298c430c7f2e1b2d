/*
 * Subclass of ModificationEffectSetter whose Start and Update have empty bodies.
 */
using UnityEngine;

public class CraftingEffectSetter : ModificationEffectSetter
{
	void Start () {
	
	}
	
	void Update () {
	
	}
}
