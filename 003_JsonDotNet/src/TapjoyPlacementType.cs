/// <summary>
/// The game's Tapjoy placements.
/// </summary>
public enum TapjoyPlacementType
{
	Video,
	Offerwall,
	MainMenu
}
