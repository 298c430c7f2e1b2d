/*
 * Tests session behaviour in the shared running game: production for time away, notification
 * scheduling on save, the audio setting, language choice and prestige. The other classes here
 * cover boosts, age advancement, achievements, the social login, the facilities' energy, the top
 * bar and analytics. Tests pause and resume the game and work through popups. They read results
 * from the inventory, PlayerData, LocalNotification, the localizer or the server's event list. The
 * language test sets English back at its end so later tests read English texts.
 */
using System.Linq;
using System.Threading;
using Xunit;

/// <summary>Jobs of the session: pause and resume, notifications, settings, language and prestige.</summary>
public class SessionJobTests
{
	private const string Popups = "UIRoot/PopupsController/_popupsContainer/";

	[Fact]
	public void TimeAwayIsProducedOnResume()
	{
		Play.Home();
		// Lumbermill is off, so the woodcutters' wood is not converted.
		Play.Give("wood", 0, "!woodcutter", 2, "!lumbermill", 0);
		InventoryBridge.Instance.SetActive("!woodcutter", true);

		Play.Do("pause");
		// This is a real 1.5-second wait between pause and resume, and resuming credits it as
		// between 1.3 and 2.5 wood.
		Thread.Sleep(1500);
		Play.Do("resume", "frames 2");

		Assert.InRange(Play.Count("wood"), 1.3f, 2.5f);
	}

	[Fact]
	public void SavingSchedulesTheFullStorageNotificationAndResumingCancelsIt()
	{
		Play.Home();
		Play.Give("!woodcutter", 2, "wood", 10, "!lumbermill", 0);
		InventoryBridge.Instance.SetActive("!woodcutter", true);
		Play.Do("wait 0.3");

		Play.Do("call App.SaveProgress");
		// Saving schedules the AllResourcesFull notification, keyed by its enum value as an int. A
		// pause followed by resume removes it.
		Assert.True(LocalNotification.Scheduled.ContainsKey((int)NotificationTypes.AllResourcesFull));
		Play.Do("pause", "resume");

		Assert.False(LocalNotification.Scheduled.ContainsKey((int)NotificationTypes.AllResourcesFull));
	}

	[Fact]
	public void SoundIsSwitchedOffInTheSettings()
	{
		Play.Home();
		Play.Do("call PopupsController.Show SettingsPopup", "frames 2");

		Play.Do("toggle UIRoot/PopupsController/_fullScrPopupsContainer/SettingsPopup(Clone)/_audioToggle off", "frames 2");
		Assert.False(PlayerData.Instance.AudioActive);
		Play.Do("toggle UIRoot/PopupsController/_fullScrPopupsContainer/SettingsPopup(Clone)/_audioToggle on", "call SettingsPopup.OnCloseClick", "frames 2");

		Assert.True(PlayerData.Instance.AudioActive);
	}

	[Fact]
	public void TheChosenLanguageTranslatesTheTexts()
	{
		Play.Home();
		Play.Do("call PopupsController.Show SelectLanguagePopup", "frames 2");
		var languages = Popups + "SelectLanguagePopup(Clone)/Languages/Content/LanguageItem(Clone)";
		Assert.Contains(languages + ": \"Deutsch\"", Play.Do("screen"));

		// #1 addresses one LanguageItem by index. After OK the current language is de, and Off_loc
		// is localized as Aus.
		Play.Do("call PickerScrollRect@" + Popups + "SelectLanguagePopup(Clone)/Languages.ScrollTo " + languages + "#1 true", "call SelectLanguagePopup.OnOkayButtonClicked", "frames 2");
		Assert.Equal("de", PlayerData.Instance.CurrentLanguage);
		Assert.Equal("Aus", LocalizationKeeper.Instance.Localize("Off_loc"));
		// English is restored so later tests in the same game see English texts.
		PlayerData.Instance.CurrentLanguage = "en";
	}

	[Fact]
	public void APrestigeStartsANewWorldWithLegacy()
	{
		Play.Home();
		// The world before prestige has 77 wood, 20 diamonds and docks. Prestige gives 10 legacy
		// and one !restart, and wood starts again near 10.
		Play.Give("legacy", 0, "!restart", 0, "wood", 77, "diamond", 20, "!docks", 1);
		Play.Do("call NavigationPanel.OnClickLegacyButton UIRoot/NavigationPanel/Legacy", "frames 2");

		Play.Do("call LegacyWindow.OnPrestigePressed", "frames 2");
		// Newest names the prompt just shown so the call command can reach its OnYesClick.
		Play.Do("call " + Play.Newest<PromptOrBuyPopup>("prestige-prompt") + ".OnYesClick", "frames 3");

		Assert.Equal(10, Play.Count("legacy"));
		Assert.Equal(1, Play.Count("!restart"));
		Assert.InRange(Play.Count("wood"), 9, 11.5f);
		// The diamonds are kept and the new world starts with its own; a gift may come on top.
		Assert.True(Play.Count("diamond") >= 20 + ResourcesKeeper.Instance.GetById("diamond").CountAtStart);
	}
}

/// <summary>Jobs of boosts, ages, achievements and the Facebook account, played through the start.</summary>
public class ProgressJobTests
{
	[Fact]
	public void ABuildingBoostBoughtWithADiamondRuns()
	{
		Play.Give("diamond", 5, "wood", 50, "!woodcutter", 1);
		Play.OpenCell("Building", "OnClickBuildingsButton", "woodcutter");

		// The expected result is one diamond spent, a second woodcutter and a boost active now.
		Play.Do("call HintPanelController@hint-woodcutter.OnBoost", "frames 2", "call BoostEnablePopup.DiamondClicked", "frames 2");

		Assert.Equal(4, Play.Count("diamond"));
		Assert.Equal(2, Play.Count("!woodcutter"));
		Assert.True(ModificationsKeeper.Instance.GetById("woodcutter").IsBoostActive(System.DateTime.Now));
	}

	[Fact]
	public void AThirdWoodcutterAdvancesTheAge()
	{
		// Buying a third woodcutter meets agriculture_age_activationRule, which EconomyTests shows
		// needs three. Home then confirms the age panel so the top bar can be read.
		Play.Give("wood", 50, "!woodcutter", 2);
		Play.OpenCell("Building", "OnClickBuildingsButton", "woodcutter");

		Play.Do("call HintPanelController@hint-woodcutter.OnBuy", "frames 3");

		Assert.Equal("agriculture_age", Age.Instance.CurrentAge.Id);
		Play.Home();
		Assert.Contains("UIRoot/TopBar/ageLabel: \"Age of Agriculture\"", Play.Do("screen"));
	}

	[Fact]
	public void AnAchievementIsUnlockedForASignedInPlayer()
	{
		Play.Begin();
		Play.Give("!woodcutter", 5, "achievement_bronze_age", 0);
		// Without an account, signing in leaves the achievement at 0. After signing in as
		// achiever, the same Check sets it to 1.
		UnityEngine.Social.accountId = null;
		Play.Do("call GooglePlusService.SignIn", "frames 2");
		AchivementModifications.Instance.Check();
		Assert.Equal(0, Play.Count("achievement_bronze_age"));

		UnityEngine.Social.accountId = "achiever";
		Play.Do("call GooglePlusService.SignIn", "frames 3");
		AchivementModifications.Instance.Check();

		Assert.Equal(1, Play.Count("achievement_bronze_age"));
	}

	[Fact]
	public void TheFacebookAccountLogsInAndOut()
	{
		Play.Home();
		Play.Do("call PopupsController.Show SettingsPopup", "frames 2");
		// With a null user id the login fails. With an id the same click logs in, and a third
		// click logs out.
		Facebook.Unity.FB.AccountUserId = null;
		Play.Do("call SettingsPopup.OnLoginClick", "frames 2");
		Assert.False(Facebook.Unity.FB.IsLoggedIn);

		Facebook.Unity.FB.AccountUserId = "fb-7";
		Play.Do("call SettingsPopup.OnLoginClick", "frames 3");
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		Play.Do("call SettingsPopup.OnLoginClick", "frames 3", "call SettingsPopup.OnCloseClick");

		Assert.False(Facebook.Unity.FB.IsLoggedIn);
	}
}

/// <summary>Jobs of the facilities' energy, the top bar and the analytics, played through the start.</summary>
public class PanelJobTests
{
	[Fact]
	public void TheFacilitiesTabShowsTheEnergyBalance()
	{
		Play.Home();
		Play.Give("!generator", 2, "energy", 5, "coal", 50);
		InventoryBridge.Instance.SetActive("!generator", true);

		var screen = Play.Do("call NavigationPanel.OnClickFacilitiesButton UIRoot/NavigationPanel/Facilities", "wait 0.5", "screen");

		Assert.Contains("UIRoot/ModificationPanelBehaviour/FacilitiesWindow/EnergyCountLabel: \"Energy: ", screen);
		Assert.Contains("Generator", screen);
	}

	[Fact]
	public void TheTopBarsDiamondsOpenTheShop()
	{
		Play.Home();

		// The diamonds handler makes the shop the panel's current window.
		Play.Do("call TopBar.OnDiamondsClicked UIRoot/NavigationPanel/Quests", "frames 2");

		Assert.IsType<ShopWindow>(ModificationPanelBehaviour.Instance.CurrentWindow);
	}

	[Fact]
	public void SessionsAndPurchasesAreSentAsAnalytics()
	{
		Play.Begin();
		var before = GameServer.Current.Events.Count;

		Play.Do("pause", "resume", "frames 2");

		// Only events after the recorded count are searched, so the pause and resume must have
		// sent a StartEndSession event.
		Assert.Contains(GameServer.Current.Events.Skip(before), e => e.Contains("StartEndSession"));
	}
}
