using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

/// <summary>
/// The turn-step hand-class filter expressed as classifier members rather than raw actions:
/// a lone <c>CX</c> and a check-raise are distinct there, which an action filter cannot express.
/// An inactive filter matches every hand.
/// </summary>
public sealed record TurnHandClassFilter(
    IReadOnlySet<TurnReportMadeClass> Made,
    IReadOnlySet<TurnReportDrawClass> Draw,
    HandFilterMode Mode)
{
    public static TurnHandClassFilter None { get; } = new(
        new HashSet<TurnReportMadeClass>(),
        new HashSet<TurnReportDrawClass>(),
        default(HandFilterMode));

    public bool IsActive => Made.Count > 0 || Draw.Count > 0;

    public bool Matches(TurnReportMadeClass made, TurnReportDrawClass draw)
    {
        // An inactive filter matches every hand, whatever its Mode.
        if (!IsActive)
        {
            return true;
        }

        var madeHit = Made.Contains(made);
        var drawHit = Draw.Contains(draw);
        // With the default mode, every non-empty set must hit and an empty set is ignored; any
        // other mode accepts a hit in either set.
        return Mode != default(HandFilterMode)
            ? madeHit || drawHit
            : (Made.Count == 0 || madeHit) && (Draw.Count == 0 || drawHit);
    }
}
