using Poker;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// One node of the Part II tree browser: the accumulated prefix line, the player about to act, the legal actions at that
/// point with their frequencies and EVs, and — if this node is a scored leaf — the per–hand-class mix for the Part III
/// matrix backing. <see cref="Classes"/> is empty for an interior node.
/// </summary>
public sealed record TurnReportNode
{
    /// <summary>
    /// Record equality compares the list properties below by reference, so two nodes built from
    /// separate lists with the same contents are not equal.
    /// </summary>
    public string Line { init; get; } = "";

    /// <summary>
    /// The seat whose choices Actions lists at this node.
    /// </summary>
    public TurnReportSeat ActingPosition { init; get; }

    /// <summary>
    /// The order here fixes the column index used by Frequencies and by each class's Frequencies,
    /// so reordering or filtering actions means reordering those lists the same way. It defaults to
    /// empty rather than null, so an unset list enumerates as no actions.
    /// </summary>
    public IReadOnlyList<TurnReportAction> Actions { init; get; } = [];

    /// <summary>All legal actions' frequencies as drawn from the whole range — parallel to <see cref="Actions"/>. Always
    /// present (even at a leaf); from the OOP overview this renders the action-frequency bar.</summary>
    public IReadOnlyList<IReadOnlyList<float>> Frequencies { init; get; } = [];

    /// <summary>Per–hand-class action frequencies (rows = hand classes of <see cref="TurnReportCatalog.Classes"/>,
    /// columns = <see cref="Actions"/>). Empty at an interior node; has a row of zeroes for a non-dealt class.</summary>
    public IReadOnlyList<TurnReportClassSplit> Classes { init; get; } = [];
}

/// <summary>One legal action at a node: what it is, its bet size, and its frequency / per-class frequency / EV.</summary>
public sealed record TurnReportAction
{
    public string Segment { init; get; } = "";

    public TurnReportActionType ActionType { init; get; }

    /// <summary>The action rendered for the browser — e.g. <c>"99% Check"</c> or <c>"88% Bet 21.6bb"</c>.</summary>
    public string Label { init; get; } = "";

    /// <summary>
    /// This is the bb figure shown in Label, e.g. 21.6 for "88% Bet 21.6bb". AmountChips is a
    /// separate field and is not derived from this one, so set both.
    /// </summary>
    public float AmountBb { init; get; }

    public int AmountChips { init; get; }

    public float PercentOfPot { init; get; }

    public bool IsAllIn { init; get; }

    /// <summary>Set only when <see cref="ActionType"/> is a bet / raise: whether it is the combo's opening bet of the street
    /// (<c>1</c>, an OOP bet checked through) or the in-tree raise answering the opening bet (<c>2</c>). <c>0</c> otherwise.</summary>
    public int BetOrdinal { init; get; }
}

/// <summary>A hand class's share of this node's mix: made hands/draws, combo count, and frequencies by action.</summary>
public sealed record TurnReportClassSplit
{
    public IReadOnlyList<int> Made { init; get; } = [];

    public IReadOnlyList<int> Draw { init; get; } = [];

    public IReadOnlyList<float> Combos { init; get; } = [];

    /// <summary>Frequencies by action for the class — parallel to the node's <see cref="TurnReportNode.Actions"/>.</summary>
    public IReadOnlyList<IReadOnlyList<float>> Frequencies { init; get; } = [];
}

/// <summary>Each player's whole-tree EV plus the exploitability figure of one player's results directory.</summary>
public sealed record TurnReportEvSummary
{
    public IReadOnlyList<TurnReportPlayerEv> Players { init; get; } = [];

    /// <summary>Exploitability of the player's own strategy, in bb per 100 turn-start combos; <see langword="null"/> when
    /// the step's console log carries no convergence line (e.g. a second solve's log).</summary>
    public float? ExploitableForBb { init; get; }
}

/// <summary>One player's whole-tree EV.</summary>
public sealed record TurnReportPlayerEv
{
    public TurnReportSeat Position { init; get; }

    public float EvBb { init; get; }
}

/// <summary>Each player's range-vs-range equity at the turn, from the matchups report.</summary>
public sealed record TurnReportEquitySummary
{
    public IReadOnlyList<TurnReportPlayerEquity> Players { init; get; } = [];
}

/// <summary>One player's share of equity against the other player's range.</summary>
public sealed record TurnReportPlayerEquity
{
    public TurnReportSeat Position { init; get; }

    public float Equity { init; get; }
}
