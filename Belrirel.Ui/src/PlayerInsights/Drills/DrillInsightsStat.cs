namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// One drill prompt as it appears in an Insights drill drilldown or capped accuracy sample list.
/// </summary>
public abstract record DrillInsightsStat
{
    public required string HoleCards { get; init; }
    public required string BoardCards { get; init; }

    /// <summary>EV loss of the hero's play at this spot, in big blinds.</summary>
    public double EvLossBb { get; init; }

    /// <summary>Poker-sim session id; with NodeId opens Poker Sim Browser at that spot.</summary>
    public Guid? PokerSimId { get; init; }

    /// <summary>Graph node id to select after the Poker Sim Browser loads the session.</summary>
    public string? NodeId { get; init; }

    /// <summary>
    /// Full-line graph node id that reproduces this spot's preflop action prefix from the
    /// root, recorded alongside <see cref="NodeId"/>.
    /// </summary>
    public string? FullLineNodeId { get; init; }

    /// <summary>Hero seat at the drilled decision spot.</summary>
    public Poker.Enums.AbsolutePosition HeroPosition { get; init; }

    /// <summary>
    /// Reopening needs both a real session id and a node to select. Guid.Empty counts as no
    /// session. FullLineNodeId is not checked, so a spot without it can still be reviewed.
    /// </summary>
    public bool CanReviewInSimBrowser =>
        PokerSimId is { } id && id != Guid.Empty
        && !string.IsNullOrEmpty(NodeId);
}
