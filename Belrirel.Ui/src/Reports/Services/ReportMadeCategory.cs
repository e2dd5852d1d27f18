namespace Belrirel.Ui.Features.Reports.Services;

/// <summary>
/// Made-hand classes preserved from the artifact wire enums for round-trip and filter state. The
/// wire carries the artifact's own category order; these numeric facades are not stable across
/// versions and are not the sort order.
/// </summary>
public enum ReportMadeCategory
{
	/// <summary>
	/// Same names and order as TurnReportMadeClass, but a distinct type that needs an explicit
	/// cast.
	/// </summary>
	Nothing,
	KingHigh,
	AceHigh,
	LowPair,
	ThirdPair,
	SecondPair,
	UnderPair,
	TopPair,
	OverPair,
	TwoPair,
	Trips,
	Set,
	Straight,
	Flush,
	FullHouse,
	Quads,
	StraightFlush
}
