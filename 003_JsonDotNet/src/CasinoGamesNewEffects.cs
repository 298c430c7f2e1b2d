/*
 * Each time the casino menu is shown, this turns off the new-game highlight for each game that
 * PlayerData marks as played and leaves the other highlights unchanged.
 */
using UnityEngine;

/// <summary>
/// Показывает новые эффекты игр в меню казино
/// </summary>
public class CasinoGamesNewEffects : MonoBehaviour
{
    [SerializeField]
    private NewIconWithParticles tileGameEffect;

    [SerializeField]
    private NewIconWithParticles flipGameEffect;

    private void OnEnable()
    {
        if(CharpSingleton<PlayerData>.Instance.TilesCardsGamePlayed)
        {
             tileGameEffect.Diactivate();
        }

        if(CharpSingleton<PlayerData>.Instance.CoinFlipGamePlayed)
        {
            flipGameEffect.Diactivate();
        }
    }
}
