/// <summary>
/// Holds eleven id strings, ten achievement constants and one leaderboard constant. Each value is
/// its own field name in uppercase with an "_ID" suffix; for example, achievement_steel_age holds
/// ACHIEVEMENT_STEEL_AGE_ID. Pass the constant rather than a retyped copy, so spelling cannot
/// drift.
/// </summary>
public static class GPGIds
{
	public const string achievement_age_of_industry = "ACHIEVEMENT_AGE_OF_INDUSTRY_ID";

	public const string achievement_naval_might = "ACHIEVEMENT_NAVAL_MIGHT_ID";

	public const string achievement_steel_age = "ACHIEVEMENT_STEEL_AGE_ID";

	public const string achievement_age_of_empires = "ACHIEVEMENT_AGE_OF_EMPIRES_ID";

	public const string achievement_age_of_knowledge = "ACHIEVEMENT_AGE_OF_KNOWLEDGE_ID";

	public const string achievement_age_of_sail = "ACHIEVEMENT_AGE_OF_SAIL_ID";

	public const string achievement_military_might = "ACHIEVEMENT_MILITARY_MIGHT_ID";

	public const string leaderboard_technology_level = "LEADERBOARD_TECHNOLOGY_LEVEL_ID";

	public const string achievement_age_of_agriculture = "ACHIEVEMENT_AGE_OF_AGRICULTURE_ID";

	public const string achievement_modern_age = "ACHIEVEMENT_MODERN_AGE_ID";

	public const string achievement_bronze_age = "ACHIEVEMENT_BRONZE_AGE_ID";
}
