/*
 * Drives the game through the Play helper. Each test sets resource counts with Play.Give and opens
 * a window by calling its handlers through Play.Do command strings, with frame waits in between.
 * It then asserts on counts read back with Play.Count, or on the text that a "screen" command
 * returns. The expedition and sea battle tests do not know which outcome will happen, so they
 * branch on the screen text and check the result of whichever branch occurred.
 */
using System.Linq;
using Xunit;

/// <summary>Jobs of the tech trees, expeditions, sea battles, the casino's tile game, the merchant and the statistics.</summary>
public class AdventureJobTests
{
	/// <summary>
	/// Path prefix of the popup container under UIRoot; it is joined with a popup's clone name to
	/// look for that popup in the screen text.
	/// </summary>
	private const string Popups = "UIRoot/PopupsController/_popupsContainer/";

	[Fact]
	public void KnowledgeIsInvestedInATechTree()
	{
		// Knowledge starts at 100 and Military at 0. After the purchase Military must be 10 and
		// knowledge must be between 90 and 90.5, a range rather than an exact value.
		Play.Give("knowledge", 100, "!Military", 0);
		Play.OpenCell("Tech", "OnClickTechnologiesButton", "Military");

		Play.Do("call TreeTechHintPanelController@hint-Military.OnBuy", "frames 3");

		Assert.Equal(10, Play.Count("!Military"));
		Assert.InRange(Play.Count("knowledge"), 90, 90.5f);
	}

	[Fact]
	public void AnExpeditionSpendsItsCostAndEndsInLootOrABattle()
	{
		Play.Home();
		Play.Give("!soldier", 5, "supplies", 50, "population", 5, "!Basicweapons", 1, "!Exploration", 1, "!banner", 1, "!expeditions", 0, "!farmer", 0);
		Play.Do("call NavigationPanel.OnClickMilitaryButton UIRoot/NavigationPanel/Military", "frames 2");

		// If the screen lists enemies, the expedition prompt is accepted and the battle log must
		// begin; otherwise the BattleInfoPopup must be on screen. On either path supplies must
		// fall from 50 to between 44 and 45.5.
		var shown = Play.Do("call ExpeditionHintPanelController.OnBuy", "frames 2", "screen");
		if (shown.Contains("Enemies:"))
			Assert.Contains("The battle begins.", Play.Do("call " + Play.Newest<PromptPopup>("expedition-prompt") + ".OnYesClick", "wait 3", "screen"));
		else
			Assert.Contains(Popups + "BattleInfoPopup(Clone)", shown);

		Assert.InRange(Play.Count("supplies"), 44, 45.5f);
	}

	[Fact]
	public void ASeaBattleWonGainsTerritory()
	{
		Play.Home();
		Play.Give("!caravel", 3, "!sailor", 20, "ship", 3, "territory", 0, "!docks", 1);
		Play.Do("call NavigationPanel.OnClickTransportationButton UIRoot/NavigationPanel/Dock", "frames 2");

		Play.Do("call TransportationWindow.StartExpansion", "frames 2");
		Play.Do("call " + Play.Newest<PromptPopup>("expansion-prompt") + ".OnYesClick", "wait 3");
		var log = Play.Do("screen");

		// The sea battle's result is read from its log. A win must raise territory from 0 to 1,
		// and any other outcome must leave it at 0.
		if (log.Contains("The sea is ours!")) Assert.Equal(1, Play.Count("territory"));
		else Assert.Equal(0, Play.Count("territory"));
	}

	[Fact]
	public void TheTileGameTakesItsBetAndRefusesWithoutCoins()
	{
		Play.Home();
		Play.Give("coin", 100, "!Casino_tab", 1, "!Gambling", 1);
		Play.Do("call NavigationPanel.UpdateActiveTabs", "call NavigationPanel.OnClickCasinoButton UIRoot/NavigationPanel/Casino", "call CasinoWindow.OpenTilesGame", "frames 2");

		Play.Do("call TileGameManager.OnBetClick 0", "frames 2");
		// A bet at index 0 takes 100 coins to 95, so it costs 5. Give then sets the count to 1,
		// which is below that bet, so the second bet must leave exactly 1.
		Assert.Equal(95, Play.Count("coin"));
		Play.Give("coin", 1);
		Play.Do("call TileGameManager.OnBetClick 0", "frames 2");

		Assert.Equal(1, Play.Count("coin"));
	}

	[Fact]
	public void TheMerchantSellsHisDealForCoins()
	{
		Play.Home();
		Play.Give("!Dealing", 1, "coin", 100000, "gold", 100);
		Play.Do("call NavigationPanel.OnClickMarketButton UIRoot/NavigationPanel/Market", "frames 2", "call MerchantManager.RespawnMerchant", "frames 2");
		// The deal is read after the merchant respawns and before MakeDeal runs, so its cost and
		// resource belong to the deal being sold. Coins must end at 100000 minus that cost.
		var deal = MerchantManager.Instance.CurrentDeal;
		var before = Play.Count(deal.ResourceId);

		Play.Do("call MarketMerchantDealManager.MakeDeal", "frames 2");

		Assert.Equal(100000 - deal.Cost, Play.Count("coin"));
		Assert.True(Play.Count(deal.ResourceId) > before);
	}

	[Fact]
	public void TheStatisticsShowTheCounters()
	{
		Play.Home();
		Play.Do("call NavigationPanel.MoveToQuestWindow", "frames 2");

		var screen = Play.Do("call QuestsWindow.OnStatsButtonClicked", "frames 2", "screen");
		Play.Do("call QuestsWindow.OnStatsOkayButtonClicked");

		// The screen captured while the statistics are open must show no navigation panel paths.
		// Once the okay button is clicked, those paths must appear again.
		Assert.DoesNotContain("UIRoot/NavigationPanel/", screen);
		Assert.Contains("UIRoot/NavigationPanel/", Play.Do("screen"));
	}
}
