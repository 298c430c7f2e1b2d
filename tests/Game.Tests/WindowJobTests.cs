/*
 * Plays the remaining tabs, popups and shop of the shared running game. Each test sets counts with
 * Play.Give, opens a tab or hint and calls its handlers by name. ShopJobTests uses OpenShop to
 * select a shop tab and Row to find a modification's row, which it renames so the call command can
 * address it. Real-money packs are credited only after StandInStore.Current.Pay names their
 * product. Saving is checked through the PLAYER_PROGRESS entry in PlayerPrefs.
 */
using System.Linq;
using Xunit;

/// <summary>Jobs of the other tabs, popups and the shop, played through the start.</summary>
public class WindowJobTests
{
	private const string Popups = "UIRoot/PopupsController/_popupsContainer/";

	[Fact]
	public void SwitchingAModificationOffStopsItsProduction()
	{
		Play.Give("!woodcutter", 1, "wood", 10, "!lumbermill", 0);
		Play.OpenCell("Building", "OnClickBuildingsButton", "woodcutter");

		// The first second lets the switch take effect. Over the next second wood may change by no
		// more than 0.01.
		Play.Do("call HintPanelController@hint-woodcutter.ActivateClicked false", "wait 1");
		var off = Play.Count("wood");
		Play.Do("wait 1");

		Assert.False(InventoryBridge.Instance.GetById("!woodcutter").Active);
		Assert.InRange(Play.Count("wood") - off, -0.01f, 0.01f);
		// The woodcutter is switched back on so later tests find it active.
		Play.Do("call HintPanelController@hint-woodcutter.ActivateClicked true");
		Assert.True(InventoryBridge.Instance.GetById("!woodcutter").Active);
	}

	[Fact]
	public void AWindowsInfoButtonShowsItsInfoPopup()
	{
		Play.Home();
		Play.Do("call NavigationPanel.OnClickBuildingsButton UIRoot/NavigationPanel/Building");

		var screen = Play.Do("call ModificationWindowBehaviour@UIRoot/ModificationPanelBehaviour/BuildingsWindow.OnOpenPopupInfoBtnClick", "frames 3", "screen");

		Assert.Contains(Popups + "InfoPopup(Clone)/_mainText: \"Buildings produce resources.\"", screen);
	}

	[Fact]
	public void CraftingTurnsWoodIntoASpear()
	{
		// All producers are off, so one spear leaves wood between 8 and 8.5, about 2 wood spent.
		Play.Give("wood", 10, "spear", 0, "!woodcutter", 0, "!lumbermill", 0);
		Play.OpenCell("Crafting", "OnClickCraftingButton", "craft_spear");

		Play.Do("call CraftingHintController@hint-craft_spear.OnBuy", "frames 2");

		Assert.Equal(1, Play.Count("spear"));
		Assert.InRange(Play.Count("wood"), 8, 8.5f);
	}

	[Fact]
	public void RecruitingAndDismissingSoldiers()
	{
		Play.Give("population", 5, "coin", 100, "!soldier", 0);
		Play.OpenCell("Military", "OnClickMilitaryButton", "soldier");

		// Recruiting takes a worker and about 10 coin, and dismissing brings !soldier back to 0.
		Play.Do("call MilitaryHintController@hint-soldier.OnPlusBtnClick", "frames 2");
		Assert.Equal(1, Play.Count("!soldier"));
		Assert.InRange(Play.Count("coin"), 90, 91);
		Play.Do("call MilitaryHintController@hint-soldier.OnMinusBtnClick", "frames 2");
		Assert.Equal(0, Play.Count("!soldier"));
	}

	[Fact]
	public void AShipTradeMissionSpendsWhatItSellsAndSupplies()
	{
		Play.Home();
		Play.Give("iron", 10, "wood", 0, "supplies", 50, "!sailor", 10, "!caravel", 1, "!farmer", 0);
		Play.Do("call NavigationPanel.OnClickTransportationButton UIRoot/NavigationPanel/Dock", "frames 2");

		// type fills AmountInput, and InputUpdated reads it before TradeClick. Selling 4 iron from
		// 10 leaves 6 and uses about 10 of the 50 supplies.
		Play.Do("call TransportationWindow.StartShipTrade", "frames 2", "type AmountInput 4", "call TradePopup.InputUpdated", "call TradePopup.TradeClick", "frames 2");

		Assert.Equal(6, Play.Count("iron"));
		Assert.InRange(Play.Count("supplies"), 40, 40.5f);
	}

	[Fact]
	public void ACoinFlipTakesTheStakeAndRefusesAnEmptyBet()
	{
		Play.Home();
		Play.Give("gold", 100, "!casino", 200, "!Casino_tab", 1);
		Play.Do("call NavigationPanel.UpdateActiveTabs", "call NavigationPanel.OnClickCasinoButton UIRoot/NavigationPanel/Casino", "call CasinoWindow.OpenBetGame", "frames 2");

		// A bet with no amount typed is refused with a message.
		var refused = Play.Do("call BetGameManager.BetLow", "frames 2", "screen");
		Assert.Contains("Bet should be higher then 0", refused);
		// A bet of 10 either wins or loses it, so gold ends at 90 or 110.
		Play.Do("type AmountInputField 10", "call BetGameManager.BetHigh", "wait 1");

		Assert.Contains(Play.Count("gold"), new[] { 90f, 110f });
	}
}

/// <summary>Jobs of the shop, market, leaders, legacy, quests and saving, played through the start.</summary>
public class ShopJobTests
{
	private static ShopBoostsTabItem Row(string modificationId)
	{
		// First throws when no row shows the modification, so a missing row fails the test there.
		return UnityEngine.Object.FindObjectsOfType<ShopBoostsTabItem>().First(r => r.Modification.Id == modificationId);
	}

	private static void OpenShop(int tab)
	{
		Play.Home();
		// The tab index selects which shop list is shown before rows are searched.
		Play.Do("call NavigationPanel.OnClickShopButton UIRoot/NavigationPanel/Quests", "call ShopWindow.SelectTab " + tab, "frames 2");
	}

	[Fact]
	public void ABoostBoughtForDiamondsRunsForItsDuration()
	{
		OpenShop(0);
		Play.Give("diamond", 30, "!boost_one", 0);
		var row = Row("boost_x2");
		row.name = "boost-row";

		Play.Do("call ShopBoostsTabItem@boost-row.OnBuyBtnClick", "frames 2");

		Assert.Equal(20, Play.Count("diamond"));
		Assert.Equal(1, Play.Count("!boost_one"));
		// boost_x2 costs 10 diamonds and adds !boost_one with a single expiry more than 59 minutes
		// away.
		Assert.True(InventoryBridge.Instance.GetById("!boost_one").ExpirationDates.Single() > System.DateTime.Now.AddMinutes(59));
	}

	[Fact]
	public void ARealMoneyPackIsGivenOnlyWhenTheStorePays()
	{
		OpenShop(1);
		Play.Give("diamond", 0);
		Row("pack_small").name = "pack-row";

		Play.Do("call ShopBoostsTabItem@pack-row.OnBuyBtnClick", "frames 2");
		// Pressing buy gives nothing until the store reports payment for the product. Then 100
		// diamonds arrive.
		Assert.Equal(0, Play.Count("diamond"));
		UnityEngine.Purchasing.StandInStore.Current.Pay("com.example.idlecivilization.pack_small");
		Play.Do("frames 2");

		Assert.Equal(100, Play.Count("diamond"));
	}

	[Fact]
	public void AMarketLotIsBoughtWithOneCoin()
	{
		Play.Home();
		// Producers are off, so the wood seen comes only from the lot: 1 coin buys about 5 wood.
		Play.Give("coin", 10, "wood", 0, "!lumbermill", 0, "!woodcutter", 0);
		Play.Do("call NavigationPanel.OnClickMarketButton UIRoot/NavigationPanel/Market", "frames 3");
		var lot = UnityEngine.Object.FindObjectsOfType<MarketCellByCoinSetter>().Single();
		lot.name = "wood-lot";

		Play.Do("call MarketCellByCoinSetter@wood-lot.OnBuyPress", "frames 2");

		Assert.Equal(9, Play.Count("coin"));
		Assert.InRange(Play.Count("wood"), 5, 5.5f);
	}

	[Fact]
	public void ALeaderIsAppointedAndARespecGivesTheTitlesBack()
	{
		Play.Give("titles", 3, "!caesar", 0, "diamond", 50);
		Play.OpenCell("Leader", "OnClickLeadersButton", "caesar");
		// Appointing caesar costs one title. The respec returns it and costs some of the 50
		// diamonds.
		Play.Do("call LeaderHintPanelController@hint-caesar.OnBuy", "frames 2");
		Assert.Equal(1, Play.Count("!caesar"));
		Assert.Equal(2, Play.Count("titles"));

		Play.Do("call LeadersWindow.Respec", "frames 2");
		Play.Do("call " + Play.Newest<PromptPopup>("respec-prompt") + ".OnYesClick", "frames 2");

		Assert.Equal(0, Play.Count("!caesar"));
		Assert.Equal(3, Play.Count("titles"));
		Assert.True(Play.Count("diamond") < 50);
	}

	[Fact]
	public void AFinishedQuestIsClaimedForItsReward()
	{
		Play.Home();
		Play.Give("wood", 25, "!Quest1", 0, "diamond", 0);
		Play.Do("call NavigationPanel.MoveToQuestWindow", "wait 0.5");
		var quest = UnityEngine.Object.FindObjectsOfType<QuestSetter>().First(q => q.Mod.Id == "Quest1");
		quest.name = "quest-1";

		// The first tap may also move the tutorial on, which opens the buildings.
		Play.Do("call QuestSetter@quest-1.OnQuestTapped", "frames 2", "call NavigationPanel.MoveToQuestWindow", "wait 0.5");
		// If the first tap only moved the tutorial on, the quest is still closed, so it is tapped
		// again before claiming.
		if (!quest.IsOpened) Play.Do("call QuestSetter@quest-1.OnQuestTapped", "frames 2");
		Play.Do("call QuestRightSide.ClaimButtonPressed", "frames 2");

		Assert.Equal(1, Play.Count("!Quest1"));
		Assert.Equal(5, Play.Count("diamond"));
	}

	[Fact]
	public void ProgressIsSavedLocallyAndLoadedBack()
	{
		Play.Home();
		Play.Give("wood", 33, "!woodcutter", 0, "!lumbermill", 0);
		PlayerData.Instance.SelfSave();
		// Polls up to 100 times, 0.05 seconds each, until the saved progress text holds the
		// escaped Count of 33, since the write may finish after SelfSave returns.
		for (int i = 0; i < 100 && !UnityEngine.PlayerPrefs.GetString("PLAYER_PROGRESS").Contains("\"Count\\\":33"); i++)
			Play.Do("wait 0.05");
		// Wood changes to 34 and the remote progress is emptied before loading, so a count near 33
		// can only come from the local save.
		Play.Give("wood", 1);
		PlayerProgressService.PlayerRemoteProgressJson = "";

		Assert.True(PlayerData.Instance.LoadData());

		Assert.InRange(Play.Count("wood"), 32.5f, 34);
	}

	[Fact]
	public void TheMonthlyPackGivesItsDailyDiamondsWhenClaimed()
	{
		OpenShop(2);
		Play.Give("diamond", 0);
		// Purchases are cleared so Single sees only the one bought here. Claiming pays that
		// purchase's daily amount in diamonds.
		PlayerData.Instance.TimeExtendedPurchases.Clear();
		Row("pack_monthly").name = "monthly-row";

		Play.Do("call ShopBoostsTabItem@monthly-row.OnBuyBtnClick", "frames 2");
		UnityEngine.Purchasing.StandInStore.Current.Pay("com.example.idlecivilization.pack_monthly");
		Play.Do("frames 2", "call ClaimMonthPruchasePopup.OnClaimClicked", "frames 2");

		Assert.Single(PlayerData.Instance.TimeExtendedPurchases);
		Assert.Equal(PlayerData.Instance.TimeExtendedPurchases[0].DailyBonusAmmount, Play.Count("diamond"));
		Assert.True(Play.Count("diamond") > 0);
	}

	[Fact]
	public void TrainsStartTrading()
	{
		Play.Home();
		Play.Do("call NavigationPanel.OnClickTransportationButton UIRoot/NavigationPanel/Dock", "frames 2");

		// Starting the train trade sets Trader's TradingTrain flag.
		Play.Do("call TransportationWindow.StartTrainTrade", "frames 2");

		Assert.True(Trader.Instance.TradingTrain);
	}
}
