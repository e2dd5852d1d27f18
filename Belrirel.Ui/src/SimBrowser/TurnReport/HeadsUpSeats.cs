using Poker.Enums;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>The two players of a heads-up spot, out-of-position first.</summary>
public sealed record HeadsUpSeats(AbsolutePosition Oop, AbsolutePosition Ip);
