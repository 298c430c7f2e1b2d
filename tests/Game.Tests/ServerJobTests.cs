/*
 * Tests the shared game's server-backed features: cloud save, sign-in conflicts, the welcome gift,
 * offer wall payouts and exception reports. DeveloperJobTests also checks the developer scene's
 * progress list. Tests drive the game through Play and inspect GameServer.Current, whose Progress,
 * Sessions, Exceptions and gift fields hold the server's side. Some tests seed those fields first
 * to set up a case.
 */
using System.Linq;
using Xunit;

/// <summary>Jobs that go through the game's server and the SDK stand-ins, played through the start.</summary>
public class ServerJobTests
{
	private static string Popups()
	{
		// Only screen lines under PopupsController are kept, so popup checks ignore the rest of
		// the UI.
		return string.Join("\n", Play.Do("frames 3", "screen").Split('\n').Where(l => l.Contains("PopupsController/")));
	}

	private static void SignIn(string account)
	{
		// Sets the account that UnityEngine.Social reports, then runs the sign-in handler for five
		// frames.
		UnityEngine.Social.accountId = account;
		Play.Do("call GooglePlusService.SignIn", "frames 5");
	}

	[Fact]
	public void CloudSaveSaysWhenThereIsNothingThenUploadsAndDownloadsTheProgress()
	{
		Play.Begin();
		SignIn("cloud-player");
		Play.Do("call PopupsController.Show SettingsPopup", "frames 2");
		const string settings = "UIRoot/PopupsController/_fullScrPopupsContainer/SettingsPopup(Clone)/";
		const string popups = "UIRoot/PopupsController/_popupsContainer/";

		Play.Do("tap " + settings + "downloadProgressBtn", "frames 2", "tap " + popups + "ProgressDownloadPopup(Clone)/okButton");
		// Nothing is stored yet for this account, so the download reports that no progress was
		// found.
		Assert.Contains("WE COULD NOT FIND", Popups());

		Play.Give("wood", 42);
		Play.Do("tap " + settings + "uploadProgressBtn", "frames 2", "tap " + popups + "ProgressUploadPopup(Clone)/okButton", "frames 3");
		// The upload is stored under social: plus the account id.
		Assert.Contains("wood", GameServer.Current.Progress["social:cloud-player"]);
		Play.Give("wood", 1);
		Play.Do("tap " + settings + "downloadProgressBtn", "frames 2", "tap " + popups + "ProgressDownloadPopup(Clone)/okButton", "frames 3");

		// Wood was set to 43 after the upload, so ending near 42 shows the download replaced the
		// local count.
		Assert.InRange(Play.Count("wood"), 41.5f, 44);
	}

	[Fact]
	public void SigningInWithAnotherProgressOnTheServerAsksWhichToKeep()
	{
		Play.Begin();
		// The device and the account hold different progress, so the game asks which to keep and
		// opens no session for the account yet.
		GameServer.Current.Progress["device:test-device"] = "{\"local\":1}";
		GameServer.Current.Progress["social:conflict-player"] = "{\"remote\":1}";

		SignIn("conflict-player");

		Assert.Contains("PlayerProgressPopup(Clone)", Popups());
		Assert.False(GameServer.Current.Sessions.ContainsKey("conflict-player"));
	}

	[Fact]
	public void TheGiftIsHandedOutOnce()
	{
		Play.Begin();
		SignIn("gift-player");
		Play.Give("diamond", 0);
		GameServer.Current.WelcomeGift = 7;

		ServerApi.GetGiftFromServer();
		Assert.Contains("GiftsAddRezultPopup(Clone)", Popups());
		// The second request adds nothing, so diamond ends at exactly the gift of 7.
		ServerApi.GetGiftFromServer();
		Play.Do("frames 3");

		Assert.Equal(7, Play.Count("diamond"));
	}

	[Fact]
	public void AnOfferWallOfferPaysItsDiamonds()
	{
		Play.Begin();
		Play.Give("diamond", 0);

		Play.Do("call TapjoyService.ShowOfferWallPlacement", "frames 5");

		// Showing the offer wall placement pays 5 diamonds within five frames.
		Assert.Equal(5, Play.Count("diamond"));
	}

	[Fact]
	public void ExceptionsAreReportedToTheServer()
	{
		Play.Begin();
		var before = GameServer.Current.Exceptions.Count;

		UnityEngine.Debug.LogException(new System.InvalidOperationException("test failure"));
		Play.Do("frames 3");

		Assert.True(GameServer.Current.Exceptions.Count > before);
	}
}

/// <summary>The developer's progress loader, its scene's root made in the running game.</summary>
public class DeveloperJobTests
{
	[Fact]
	public void TheDeveloperListsTheProgressesReportedForADevice()
	{
		Play.Begin();
		UnityEngine.Debug.LogException(new System.InvalidOperationException("reported"));
		Play.Do("frames 3");
		// The newest report is reassigned to device:dev-1. The DevelopScene built here then lists
		// that device's records, and its DataText shows the report's data.
		var reported = GameServer.Current.Exceptions.Last();
		reported["player"] = "device:dev-1";
		new UnityEngine.GameObject("DevelopScene").AddComponent<DevelopScene>();

		var screen = Play.Do("frames 2", "type DevelopScene/GoogleOrDeviceID dev-1", "type DevelopScene/RecordsCount 5",
			"tap DevelopScene/GetListOfProgresses", "frames 3", "screen");
		// The scene is destroyed so it does not remain in the game for later tests.
		UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("DevelopScene"));

		Assert.Contains("DataText: \"" + (string)reported["data"], screen);
	}
}
