/*
 * Checks the data keepers, the Model's UI queries, the event controller and the formula parser
 * directly, without playing the game. Each test starts from an empty inventory set up by the
 * constructor, and InventoryTest restores the saved items afterwards. Tests set counts through
 * Shipped.Inventory and read them back through InventoryBridge or InventoryKeeper. The assertions
 * therefore depend on the shipped data that the keepers' singletons load. Query turns
 * ProcUiQuery's callback into a return value for the query tests.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Keeper, Model queries and EventController.</summary>
public class CoreTests : InventoryTest
{
	public CoreTests()
	{
		// InventoryTest has already saved the running game's inventory by the time this runs, so
		// clearing it here gives each test an empty start without losing that game's items.
		Shipped.Inventory();
	}

	[Fact]
	public void KeeperHoldsSeveralItemsPerIdAndAnswersEmptyForUnknownIds()
	{
		var effects = EffectsKeeper.Instance;

		// woodcutter_buy holds two effects, and GetById answers with the first of them, wood.
		Assert.Equal(new[] { "wood", "!woodcutter" }, effects.GetAllById("woodcutter_buy").Select(e => e.TargetId));
		Assert.Equal("wood", effects.GetById("woodcutter_buy").TargetId);
		// Empty, null and unknown ids all give an empty sequence from GetAllById, never null.
		Assert.Empty(effects.GetAllById(""));
		Assert.Empty(effects.GetAllById(null));
		Assert.Empty(effects.GetAllById("no_such_effect"));
		// For an unknown id, the Unsafe variant and GetById both answer null.
		Assert.Null(effects.GetAllByIdUnsafe("no_such_effect"));
		Assert.Null(effects.GetById("no_such_effect"));
	}

	[Fact]
	public void InventoryRoundTripsThroughItsJsonFormat()
	{
		// The snapshot holds 7 wood marked inactive and 3 coin, so the Active flag must survive
		// the format too.
		Shipped.Inventory("wood", 7, "coin", 3);
		InventoryKeeper.Instance.GetById("wood").Active = false;
		var json = InventoryKeeper.Instance.SaveInventoryKeeperToJson(InventoryKeeper.Instance.ItemsClone());

		// Iron exists only after the save, so its absence after loading shows that LoadFromJson
		// replaces the items instead of merging them.
		Shipped.Inventory("iron", 1);
		Assert.True(InventoryKeeper.Instance.LoadFromJson(json));

		Assert.Equal(7, InventoryBridge.Instance.GetCountOf("wood"));
		Assert.Equal(3, InventoryBridge.Instance.GetCountOf("coin"));
		Assert.False(InventoryKeeper.Instance.GetById("wood").Active);
		Assert.Null(InventoryKeeper.Instance.GetById("iron"));
		// Saving again after the load gives the same text, so the round trip is exact.
		Assert.Equal(json, InventoryKeeper.Instance.SaveDataToJson());
	}

	[Theory]
	[InlineData("")]
	[InlineData("   ")]
	[InlineData("{not json")]
	[InlineData("{\"Id\":\"wood\"}")]
	public void LoadingBadJsonFailsAndKeepsTheItems(string json)
	{
		Shipped.Inventory("wood", 7);

		// Blank text, malformed JSON and a lone object in another shape are all refused with
		// false, and the 7 wood stay.
		Assert.False(InventoryKeeper.Instance.LoadFromJson(json));
		Assert.Equal(7, InventoryBridge.Instance.GetCountOf("wood"));
	}

	/// <summary>
	/// The result is read right after ProcUiQuery returns, so this relies on the callback having
	/// run by then; otherwise it returns null.
	/// </summary>
	private static UIQueryResult Query(string keeper, string attribute, RuleConditionMode mode, string value)
	{
		UIQueryResult answer = null;
		var query = new UIQuery { KeeperName = keeper, Attribute = attribute, ConditionMode = mode, Value = value };
		Model.Instance.ProcUiQuery(query, null, result => answer = result);
		return answer;
	}

	[Theory]
	[InlineData(RuleConditionMode.Equals, "Building", new[] { "woodcutter", "lumbermill", "library" })]
	[InlineData(RuleConditionMode.NotEqual, "Building", new[] { "generator" })]
	[InlineData(RuleConditionMode.Greater, "2", new[] { "library" })]
	[InlineData(RuleConditionMode.Less, "2", new[] { "woodcutter", "generator" })]
	public void QueriesSelectByTheirConditionMode(RuleConditionMode mode, string value, string[] expected)
	{
		// Equals and NotEqual compare the ModificationType text, while Greater and Less compare
		// SortOrder with 2.
		var attribute = mode == RuleConditionMode.Greater || mode == RuleConditionMode.Less ? "SortOrder" : "ModificationType";
		// Only buildings and generator are kept, so other modifications in the data do not change
		// the expected ids. For example, NotEqual Building leaves only generator of these. Order
		// matters because arrays are compared element by element.
		var found = Query("ModificationsKeeper", attribute, mode, value).Items.Cast<Modification>()
			.Where(m => m.ModificationType == "Building" || m.Id == "generator").Select(m => m.Id).ToArray();

		Assert.Equal(expected, found);
	}

	[Fact]
	public void BooleanQueriesTestTheAttributeItself()
	{
		// If and IfNot test the boolean attribute and ignore the value.
		var raw = Query("ResourcesKeeper", "IsRaw", RuleConditionMode.If, "").Items.Cast<Resource>().Select(r => r.Id).ToList();
		var notRaw = Query("ResourcesKeeper", "IsRaw", RuleConditionMode.IfNot, "").Items.Cast<Resource>().Select(r => r.Id).ToList();

		Assert.Contains("wood", raw);
		Assert.DoesNotContain("diamond", raw);
		Assert.Contains("diamond", notRaw);
		// Together the two queries cover every resource exactly once.
		Assert.Equal(ResourcesKeeper.Instance.Count(), raw.Count + notRaw.Count);
	}

	[Fact]
	public void QueriesOfUnknownKeepersOrAttributesAnswerWithAnError()
	{
		// An unknown keeper and an unknown attribute each give a non-empty Error and an empty
		// Items list, not a null result.
		var keeper = Query("NoSuchKeeper", "Id", RuleConditionMode.NotEqual, "");
		var attribute = Query("ResourcesKeeper", "NoSuchField", RuleConditionMode.NotEqual, "");

		Assert.NotEmpty(keeper.Error);
		Assert.Empty(keeper.Items);
		Assert.NotEmpty(attribute.Error);
		Assert.Empty(attribute.Items);
	}

	private class Listener : IEventSubscriber
	{
		public readonly List<string> Heard = new List<string>();
		public void OnEvent(string eventName) { Heard.Add(eventName); }
	}

	[Fact]
	public void EventsReachTheirSubscribersUntilTheyUnsubscribe()
	{
		var listener = new Listener();
		EventController.Instance.Subscribe("TestEvent", listener);
		// Subscribing the same listener twice still gives one call per post, since Heard ends with
		// a single entry.
		EventController.Instance.Subscribe("TestEvent", listener);

		EventController.Instance.PostEvent("TestEvent");
		// A post of another name does not reach the listener, and after Unsubscribe the second
		// TestEvent is not heard.
		EventController.Instance.PostEvent("OtherEvent");
		EventController.Instance.Unsubscribe("TestEvent", listener);
		EventController.Instance.PostEvent("TestEvent");

		Assert.Equal(new[] { "TestEvent" }, listener.Heard);
	}

	[Fact]
	public void FormulasReadInventoryCountsThroughTheParser()
	{
		Shipped.Inventory("wood", 6, "iron", 4, "!market_bonus", 2);

		// Trace with wood 6, iron 4 and !market_bonus 2: wood + iron * 2 = 14, and 14 ^ 2 = 196 is
		// negated after the power, giving -196 / 64 = -3.0625. Next, sqrt(4) / 4 * 2 = 1, so the
		// total is -3.0625 - 1 + 2 = -2.0625. Ids beginning with ! read counts too.
		Assert.Equal(-2.0625, new KeeperMathParser().Parse("-(wood + iron * 2) ^ 2 / 64 - sqrt(4) / 4 * 2 + !market_bonus", true), 5);
	}
}
