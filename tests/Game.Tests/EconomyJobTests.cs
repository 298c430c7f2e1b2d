/*
 * Plays one shared running game through Play, which starts it once as a guest's new game and then
 * runs commands such as call, tap, frames, wait and screen, returning what they printed. Each test
 * sets the counts it needs with Play.Give and opens the tab and hint it works with. It then calls
 * a UI handler by name and reads the outcome from the inventory or the printed screen. The game is
 * never restarted between tests, so state left by one test is seen by the next. Counts that
 * production can change during frames are checked against ranges.
 */
using System.Linq;
using Xunit;

/// <summary>Jobs of the economy tabs, played through the start.</summary>
public class EconomyJobTests
{
	[Fact]
	public void ANewGuestGameReachesMainWithTheTopBarAndTheQuests()
	{
		// Home confirms the age panel when the navigation panel is hidden, so the quest window can
		// be reached.
		Play.Home();
		var screen = Play.Do("call NavigationPanel.MoveToQuestWindow", "screen");

		Assert.Contains("UIRoot/TopBar/ageLabel: \"", screen);
		Assert.Contains("UIRoot/QuestsWindow/statisticsButton [button]", screen);
		Assert.True(App.Instance.IsProgressInit);
	}

	[Fact]
	public void ANewGameShowsTheResourcesAndStartsTheTutorial()
	{
		// Begin runs the start only once, so FirstScreen and FirstTutorialStep describe the shared
		// game's first screen whichever test runs first.
		Play.Begin();

		Assert.Contains("UIRoot/ResourcesPanel/Raw/RawResourceCell(Clone)/ResourceNameLabel: \"Wood\"", Play.FirstScreen);
		Assert.Contains("UIRoot/ResourcesPanel/Raw/RawResourceCell(Clone)/MaxCountLabel: \"100\"", Play.FirstScreen);
		Assert.Equal("building_tutorial", Play.FirstTutorialStep.Id);
		Assert.Contains("TutorialOverlay(Clone)/_anchorBottom/_infoPopup/_mainText: \"Welcome! Open the buildings.\"", Play.FirstScreen);
	}

	[Fact]
	public void BuyingABuildingFromItsHintSpendsTheCostAndCountsIt()
	{
		Play.Begin();
		// The building count starts at zero, and 50 wood pays for one purchase.
		Play.Give("wood", 50, "!woodcutter", 0);
		Play.OpenCell("Building", "OnClickBuildingsButton", "woodcutter");

		Play.Do("call HintPanelController@hint-woodcutter.OnBuy", "frames 2");

		Assert.Equal(1, Play.Count("!woodcutter"));
		// Wood ends between 45 and 46, with slack for production during the two frames.
		Assert.InRange(Play.Count("wood"), 45, 46);
		// With only 2 wood left the second buy cannot be paid, so one woodcutter remains.
		Play.Give("wood", 2);
		Play.Do("call HintPanelController@hint-woodcutter.OnBuy", "frames 2");
		Assert.Equal(1, Play.Count("!woodcutter"));
	}

	[Fact]
	public void OwnedProducersProduceEveryTick()
	{
		Play.Begin();
		// Two woodcutters, with wood at zero and no lumbermill to use it up, so the wood count
		// shows raw production.
		Play.Give("wood", 0, "!woodcutter", 2, "!lumbermill", 0, "plank", 0);
		InventoryBridge.Instance.SetActive("!woodcutter", true);

		// About 2.2 seconds of ticks should give between 1.5 and 3 wood, which leaves room for
		// timing jitter.
		Play.Do("wait 2.2");

		Assert.InRange(Play.Count("wood"), 1.5f, 3f);
	}

	[Fact]
	public void HiringAndFiringMoveWorkersBetweenPopulationAndTheJob()
	{
		Play.Begin();
		Play.Give("population", 5, "!farmer", 0);
		Play.OpenCell("Jobs", "OnClickJobsButton", "farmer");

		// Plus moves one worker from population into !farmer, and minus moves it back, for 4 and
		// then 5 population.
		Play.Do("call JobsHintController@hint-farmer.OnPlusBtnClick", "frames 2");
		Assert.Equal(1, Play.Count("!farmer"));
		Assert.Equal(4, Play.Count("population"));
		Play.Do("call JobsHintController@hint-farmer.OnMinusBtnClick", "frames 2");
		Assert.Equal(0, Play.Count("!farmer"));
		Assert.Equal(5, Play.Count("population"));
	}

	[Fact]
	public void ResearchingATechUnlocksItsTab()
	{
		Play.Begin();
		Play.Home();
		// !Gambling and !Casino_tab start at zero, so the Casino button is hidden until
		// UpdateActiveTabs runs after the tech is bought.
		Play.Give("knowledge", 100, "!Gambling", 0, "!Casino_tab", 0);
		Play.Do("call NavigationPanel.UpdateActiveTabs");
		Assert.DoesNotContain("UIRoot/NavigationPanel/Casino [button]", Play.Do("screen"));
		Play.OpenCell("Tech", "OnClickTechnologiesButton", "Gambling");

		Play.Do("call HintPanelController@hint-Gambling.OnBuy", "frames 3");

		Assert.Equal(1, Play.Count("!Gambling"));
		// Knowledge drops from 100 to about 90, with a little more arriving during the frames.
		Assert.InRange(Play.Count("knowledge"), 90, 90.5f);
		Assert.Contains("UIRoot/NavigationPanel/Casino [button]", Play.Do("call NavigationPanel.UpdateActiveTabs", "screen"));
	}

	[Fact]
	public void TheTutorialMovesOnWithTheTapsAndTheBuildingItAsksFor()
	{
		Play.Home();
		// A prestige turns the tutorial off for good.
		if (Tutorial.Instance.DisableTutorial) return;
		if (Tutorial.Instance.ActiveStep != null && Tutorial.Instance.ActiveStep.StepNumber == 1)
		{
			Play.Do("call NavigationPanel.MoveToQuestWindow", "frames 2");
			// The call command addresses objects by name, so the first QuestSetter is renamed
			// before it is called.
			UnityEngine.Object.FindObjectsOfType<QuestSetter>().First().name = "tapped-quest";
			var shown = Play.Do("call QuestSetter@tapped-quest.OnQuestTapped", "wait 1.5", "screen");
			Assert.Equal(2, Tutorial.Instance.ActiveStep.StepNumber);
			Assert.Contains("_mainText: \"Build a woodcutter.\"", shown);
		}
		if (Tutorial.Instance.ActiveStep != null && Tutorial.Instance.ActiveStep.StepNumber == 2)
		{
			Play.Give("wood", 50);
			Play.OpenCell("Building", "OnClickBuildingsButton", "woodcutter");
			Play.Do("call HintPanelController@hint-woodcutter.OnBuy", "wait 1");
		}

		// Once the woodcutter is bought, no tutorial step remains active.
		Assert.Null(Tutorial.Instance.ActiveStep);
	}
}
