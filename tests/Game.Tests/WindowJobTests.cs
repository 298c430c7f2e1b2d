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

		Play.Do("call HintPanelController.ActivateClicked false", "wait 1");
		var off = Play.Count("wood");
		Play.Do("wait 1");

		Assert.False(InventoryBridge.Instance.GetById("!woodcutter").Active);
		Assert.InRange(Play.Count("wood") - off, -0.01f, 0.01f);
		Play.Do("call HintPanelController.ActivateClicked true");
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
		Play.Give("wood", 10, "spear", 0);
		Play.OpenCell("Crafting", "OnClickCraftingButton", "craft_spear");

		Play.Do("call CraftingHintController.OnBuy", "frames 2");

		Assert.Equal(1, Play.Count("spear"));
		Assert.InRange(Play.Count("wood"), 8, 8.5f);
	}

	[Fact]
	public void RecruitingAndDismissingSoldiers()
	{
		Play.Give("population", 5, "coin", 100, "!soldier", 0);
		Play.OpenCell("Military", "OnClickMilitaryButton", "soldier");

		Play.Do("call MilitaryHintController.OnPlusBtnClick", "frames 2");
		Assert.Equal(1, Play.Count("!soldier"));
		Assert.InRange(Play.Count("coin"), 90, 91);
		Play.Do("call MilitaryHintController.OnMinusBtnClick", "frames 2");
		Assert.Equal(0, Play.Count("!soldier"));
	}

	[Fact]
	public void AShipTradeMissionSpendsWhatItSellsAndSupplies()
	{
		Play.Home();
		Play.Give("iron", 10, "wood", 0, "supplies", 50, "!sailor", 10, "!caravel", 1);
		Play.Do("call NavigationPanel.OnClickTransportationButton UIRoot/NavigationPanel/Dock", "frames 2");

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

		var refused = Play.Do("call BetGameManager.BetLow", "frames 2", "screen");
		Assert.Contains("Bet should be higher then 0", refused);
		Play.Do("type AmountInputField 10", "call BetGameManager.BetHigh", "wait 1");

		Assert.Contains(Play.Count("gold"), new[] { 90f, 110f });
	}
}
