/*
 * Draw-class and made-hand-class enums for turn report rows. Made classes are declared from
 * Nothing up to StraightFlush.
 */
namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

public enum TurnReportDrawClass
{
	NotInRange,
	NoDraw,
	StraightDraw4Outs,
	StraightDraw8Outs,
	FlushDraw,
	ComboDraw,
}

public enum TurnReportMadeClass
{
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
	StraightFlush,
}
