/*
 * When enabled, deactivates the trade mission effect if PlayerData's TradeMissionNewItem flag is
 * set.
 */
using UnityEngine;

public class TransportationNewEffects : MonoBehaviour
{
    [SerializeField] private NewIconWithParticles tradeMissionEffect;
    [SerializeField] private NewIconWithParticles battleExpeditionEffect;

    private void OnEnable()
    {
        if(PlayerData.Instance.TradeMissionNewItem)
            tradeMissionEffect.Diactivate();
    }
}
