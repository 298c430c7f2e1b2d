/// <summary>
/// Holds constants only: sync result codes, key strings, display-mode names, ids for resources,
/// types, operations and tabs, battle stat names, localization keys and two time values. Nothing
/// here runs. Default C# string equality is ordinal and case-sensitive, so a leading "!" or a
/// change of case gives a different value.
/// </summary>
public static class Constants
{
	/// <summary>
	/// The five sync codes are distinct: -1, -2, 2, 1 and 0. The code named NotAutorized is 0,
	/// which is also the default value of an unset int.
	/// </summary>
	public const int SyncWithServer_ProgressNotFoundInCloud = -1;

	public const int SyncWithServer_CantCommunicateWithServer = -2;

	public const int SyncWithServer_TryLoadFromServer = 2;

	public const int SyncWithServer_RemoteProgressLoaded = 1;

	public const int SyncWithServer_NotAutorized = 0;

	/// <summary>
	/// These three key strings are lowercase with underscores and, unlike many ids below, have no
	/// "!" prefix.
	/// </summary>
	public const string FirstServerSyncranizationKey = "is_first_server_sync";

	public const string RemoteProgressSaveDateKey = "remote_progress_save_date";

	public const string MaxCountValidationKey = "max_count_validation_key";

	public const string MarketBonus = "!market_bonus";

	/// <summary>
	/// BigIcon ends in an underscore, as a prefix would, while DefaultIcon is a whole word.
	/// </summary>
	public const string BigIcon = "big_";

	public const string DefaultIcon = "Default";

	/// <summary>
	/// Of the six display names, ShowPerc, ShowNoMax, ShowPlus and ShowK start with "Show", so a
	/// prefix test on Show also matches them. NotShow does not start with it, and only exact
	/// comparison tells all six apart.
	/// </summary>
	public const string NotShow = "NotShow";

	public const string Show = "Show";

	public const string ShowPerc = "ShowPerc";

	/// <summary>
	/// Every "_tab" id below contains this lowercase "tab", so a contains test on TabPart matches
	/// all thirteen.
	/// </summary>
	public const string TabPart = "tab";

	public const string ShowNoMax = "ShowNoMax";

	public const string ShowPlus = "ShowPlus";

	public const string ShowK = "ShowK";

	/// <summary>
	/// "Count" is a suffix of "MaxCount", so a contains or ends-with test for Count also matches
	/// MaxCount.
	/// </summary>
	public const string MaxCount = "MaxCount";

	public const string Count = "Count";

	/// <summary>
	/// Most resource ids are plain lowercase. Nine of them carry a leading "!": restart, library,
	/// castle, global, sailor, relic, share, workshop and workbench. sailorsRes holds the singular
	/// "!sailor".
	/// </summary>
	public const string diamondRes = "diamond";

	public const string knowledgeRes = "knowledge";

	public const string energyRes = "energy";

	public const string restartRes = "!restart";

	public const string libraryRes = "!library";

	public const string castleRes = "!castle";

	public const string globalRes = "!global";

	public const string goldRes = "gold";

	public const string coinRes = "coin";

	public const string sailorsRes = "!sailor";

	public const string suppliesRes = "supplies";

	public const string plankRes = "plank";

	public const string shipRes = "ship";

	public const string territoryRes = "territory";

	public const string relicRes = "!relic";

	public const string shareRes = "!share";

	public const string workshopRes = "!workshop";

	public const string workbenchRes = "!workbench";

	public const string coalRes = "coal";

	public const string ironRes = "iron";

	public const string copperRes = "copper";

	public const string tinRes = "tin";

	public const string legacyRes = "legacy";

	public const string expansionRes = "expansion";

	public const string craftBonus = "!crafting_bonus";

	public const string tutorialStartRes = "tutorial_start";

	public const string globalProductionEffect = "globalproduction_effect";

	public const string trainsRes = "trains";

	public const string buildingsTag = "building";

	/// <summary>
	/// The three boost ids share the "!boost_" prefix, while boostResCounter is capitalised with no
	/// prefix.
	/// </summary>
	public const string boostOneID = "!boost_one";

	public const string boostTwoID = "!boost_two";

	public const string boostThreeID = "!boost_three";

	public const string boostResCounter = "BoostCounter";

	/// <summary>
	/// Type names are capitalised. facilitiesGettedType's "FacilitiesGetted" starts with
	/// "Facilities", so a prefix test on facilitiesType also matches it.
	/// </summary>
	public const string techType = "Tech";

	public const string buildingsType = "Building";

	public const string facilitiesType = "Facilities";

	public const string jobsType = "Jobs";

	public const string trainType = "Train";

	public const string craftingType = "Crafting";

	public const string craftingModificatorType = "CraftingModificator";

	public const string casinoType = "Casino";

	public const string dockType = "Dock";

	public const string militaryType = "Military";

	public const string leaderType = "Leader";

	public const string legacyType = "Legacy";

	public const string ageType = "Age";

	public const string achivementType = "Achivement";

	public const string resourcesType = "Resources";

	public const string marketType = "Market";

	public const string questsType = "Quests";

	/// <summary>
	/// powerplant sits among the type names but is a lowercase "!"-prefixed id.
	/// </summary>
	public const string powerplant = "!powerplant";

	public const string facilitiesGettedType = "FacilitiesGetted";

	/// <summary>
	/// boostOperation is the capitalised "Boost", unlike the lowercase "!boost_" ids.
	/// </summary>
	public const string addOperation = "Add";

	public const string incOperation = "Inc";

	public const string equalOperation = "Equal";

	public const string boostOperation = "Boost";

	/// <summary>
	/// All thirteen tab ids follow the "!Name_tab" pattern. storeTab equals the literal that
	/// Tutorial passes to AddToInventory at step 10 of age_advancement_tutorial_2.
	/// </summary>
	public const string facilityTab = "!Facilities_tab";

	public const string buildingTab = "!Buildings_tab";

	public const string jobsTab = "!Jobs_tab";

	public const string technologiesTab = "!Technologies_tab";

	public const string craftingTab = "!Crafting_tab";

	public const string militaryTab = "!Military_tab";

	public const string casinoTab = "!Casino_tab";

	public const string marketTab = "!Market_tab";

	public const string leadersTab = "!Leaders_tab";

	public const string dockTab = "!Dock_tab";

	public const string legacyTab = "!Legacy_tab";

	public const string storeTab = "!Store_tab";

	public const string questsTab = "!Quests_tab";

	public const string buyAnim = "Buy";

	public const string alwaysShowRuleId = "alwaysShow";

	/// <summary>
	/// expansionBattleType "Ship" and shipRes "ship" differ only by case.
	/// </summary>
	public const string expansionBattleType = "Ship";

	/// <summary>
	/// battleAttackBonus "!power" is battlePower with "!" in front. battleHealthBonus is "!hp", not
	/// "!health".
	/// </summary>
	public const string battlePower = "power";

	public const string battleExprew = "exprew";

	public const string battleAttack = "attack";

	public const string battleArmor = "armor";

	public const string battleHealth = "health";

	public const string battleAttackBonus = "!power";

	public const string battleHealthBonus = "!hp";

	/// <summary>
	/// Ten of these eleven names start with "HC". Prestige is the one that does not, and it sits
	/// before HCPB.
	/// </summary>
	public const string HCExpedition = "HCExpedition";

	public const string HCRespec = "HCRespec";

	public const string HCRansom = "HCRansom";

	public const string HCTech = "HCTech";

	public const string HCCopper = "HCCopper";

	public const string HCIron = "HCIron";

	public const string HCCoal = "HCCoal";

	public const string HCGold = "HCGold";

	public const string HCTin = "HCTin";

	public const string Prestige = "Prestige";

	public const string HCPB = "HCPB";

	/// <summary>
	/// TrueBool is uppercase "TRUE", but bool.ToString() gives "True", so comparing the two only
	/// matches when case is ignored.
	/// </summary>
	public const string TrueBool = "TRUE";

	/// <summary>
	/// FirstLaunchKey contains a space. Both Prefs names are uppercase with underscores.
	/// </summary>
	public const string FirstLaunchKey = "First Launch";

	public const string PrefsProgressName = "PLAYER_PROGRESS";

	public const string PrefsKeepersName = "KEEPERS_PROGRESS";

	/// <summary>
	/// Each tree id has matching NextUnlockStep and MasteryTechUnlocked constants, but the economy
	/// tree is "!Economy" while its two counters spell "Economics".
	/// </summary>
	public const string militaryTechTree = "!Military";

	public const string economyTechTree = "!Economy";

	public const string scienceTechTree = "!Science";

	public const string militaryToNextUnlock = "!MilitaryNextUnlockStep";

	public const string economyToNextUnlock = "!EconomicsNextUnlockStep";

	public const string scienceToNextUnlock = "!ScienceNextUnlockStep";

	public const string militaryMasterTechUnlockedCounter = "!MilitaryMasteryTechUnlocked";

	public const string economicsMasterTechUnlockedCounter = "!EconomicsMasteryTechUnlocked";

	public const string scienceMasterTechUnlcokedCounter = "!ScienceMasteryTechUnlocked";

	/// <summary>
	/// 30 minutes × 60 seconds = 1800.
	/// </summary>
	public const int SecondsInThirtyMinutes = 1800;

	/// <summary>
	/// This is a float, so division keeps the fraction: 90 / 60f gives 1.5, where the integer 90 /
	/// 60 gives 1.
	/// </summary>
	public const float TicksInSingleTimeInterval = 60f;

	public const string monthPack = "pack_monthly";

	/// <summary>
	/// All three localization keys end in "_loc", but share_loc is lowercase while the two Okay
	/// keys are capitalised.
	/// </summary>
	public const string ShareLoc = "share_loc";

	public const string OkayLoc = "Okay_loc";

	public const string OkayLargeLoc = "OkayLarge_loc";

	public const string AgricultureAge = "agriculture_age";

	/// <summary>
	/// LoginChoiseKey is a key. The two constants after it are the value strings paired with it by
	/// name.
	/// </summary>
	public const string LoginChoiseKey = "is_login_choise";

	public const string IsGoogleLoginChoiseValue = "googleLogin";

	public const string IsGuestLoginChoiseValue = "guestLogin";

	public const string GoogleLoginFromSettings = "LOGIN_FROM_SETTINGS";
}
