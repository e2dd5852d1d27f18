using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Scoring;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// One row of the expanded per-drill hand list. A row either labels a day (time + scenario)
/// or shows a hand: hole cards + board + EV lost (or "0 bb").
/// </summary>
public sealed class DrillDayDetailRowViewModel
{
    /// <summary>
    /// Rows are built only through the Header and Hand factories below, which fix IsHeader at
    /// construction.
    /// </summary>
    private DrillDayDetailRowViewModel(bool isHeader)
    {
        IsHeader = isHeader;
    }

    public bool IsHeader { get; }
    public bool IsDecision => !IsHeader;

    /// <summary>The in-game time + scenario, e.g. "14:32:07 · Multi OPEN SHOVE".</summary>
    public string? Label { get; private init; }

    /// <summary>True for the most-recent day's header.</summary>
    public bool IsFirstSession { get; private init; }

    /// <summary>Pre-formatted EV string ("-0.09 bb" or "0 bb").</summary>
    public string? EvText { get; private init; }

    /// <summary>Worst outcome across the hand's decisions.</summary>
    public DecisionRating WorstRating { get; private init; }

    /// <summary>
    /// Only the Hand factory sets this, so header rows always report false.
    /// </summary>
    public bool HasDivider { get; private init; }

    /// <summary>
    /// Settable after construction and not compared by DrawsSameAs, so two rows that draw the same
    /// may still carry different callbacks.
    /// </summary>
    public Action? OpenDecisions { get; set; }

    /// <summary>Date-line text — null on rows that don't carry one.</summary>
    public string? MetaText { get; private init; }

    /// <summary>True when the row carries a date line.</summary>
    public bool IsExpanded => MetaText != null;

    /// <summary>
    /// Whether this row would draw the same as <paramref name="other"/>.
    /// </summary>
    internal bool DrawsSameAs(DrillDayDetailRowViewModel other) =>
        IsHeader == other.IsHeader
        && IsFirstSession == other.IsFirstSession
        && Label == other.Label
        && EvText == other.EvText
        && MetaText == other.MetaText
        && WorstRating == other.WorstRating
        && HasDivider == other.HasDivider
        // Hole/Board are rebuilt as a fresh IReadOnlyList on every construction, so their
        // reference can never match — only element equality means anything here.
        && Hole.SequenceEqual(other.Hole)
        && Board.SequenceEqual(other.Board);

    /// <summary>The hole cards as individual chips.</summary>
    public IReadOnlyList<string> Hole { get; private init; } = Array.Empty<string>();

    /// <summary>The board cards as individual chips.</summary>
    public IReadOnlyList<string> Board { get; private init; } = Array.Empty<string>();

    /// <summary>
    /// Header rows leave Hole and Board as empty arrays and EvText, MetaText null; e.g.
    /// ("14:32:07", "Multi OPEN SHOVE") gives "14:32:07 · Multi OPEN SHOVE".
    /// </summary>
    public static DrillDayDetailRowViewModel Header(string time, string scenario, bool isFirstSession) => new(true)
    {
        Label = time + " · " + scenario,
        IsFirstSession = isFirstSession,
    };

    /// <summary>
    /// A row for one hand. <paramref name="metaText"/> is the date line;
    /// <paramref name="evText"/>, when given, replaces the hand's own EV text.
    /// </summary>
    public static DrillDayDetailRowViewModel Hand(
        DrillInsightsHandStat hand,
        bool hasDivider,
        string? metaText = null,
        string? evText = null) => new(false)
    {
        Hole = SplitCards(hand.HoleCards),
        Board = SplitCards(hand.BoardCards),
        EvText = evText ?? (hand.EvLossBb <= 0 ? "0 bb" : $"-{hand.EvLossBb:0.##} bb"),
        WorstRating = hand.WorstRating,
        HasDivider = hasDivider,
        MetaText = metaText,
    };

    // Cards are 2 chars each ("Ah"): the rank, then the suit.
    private static IReadOnlyList<string> SplitCards(string cards)
    {
        // Null or empty input yields no chips, not a single empty chip.
        if (string.IsNullOrEmpty(cards))
        {
            return Array.Empty<string>();
        }

        var list = new List<string>(cards.Length / 2);
        // An odd trailing character is dropped, e.g. "AhKdQ" gives ["Ah", "Kd"]; the capacity
        // cards.Length / 2 matches the pair count.
        for (var i = 0; i + 1 < cards.Length; i += 2)
        {
            list.Add(cards.Substring(i, 2));
        }

        return list;
    }
}

/// <summary>
/// One street heading within an expanded hand, carrying that street's decisions.
/// </summary>
/// <remarks>
/// <see cref="IsCard"/> selects between the inline heading and the card-styled heading.
/// </remarks>
public sealed class DrillDayStreetViewModel
{
    public DrillDayStreetViewModel(
        string name,
        string? board,
        IReadOnlyList<DrillDayDecisionRowViewModel> decisions,
        bool isCard = false)
    {
        Name = name;
        Board = board;
        Decisions = decisions;
        IsCard = isCard;
    }

    /// <summary>
    /// True for a street card; false for the inline heading.
    /// </summary>
    public bool IsCard { get; }

    /// <summary>Only street cards show the street-level rating chip.</summary>
    public bool ShowsStreetRating => IsCard;

    /// <summary>
    /// The worst rating on this street, read from the already-computed <see cref="Decisions"/>.
    /// </summary>
    public DecisionRating Rating => DecisionRatingOrder.Worst(Decisions.Select(d => d.Rating));
    /// <summary>
    /// Both Rating and this label are re-evaluated on every read, walking all Decisions each time.
    /// </summary>
    public string RatingLabel => Rating.ToString();

    public string Name { get; }

    /// <summary>
    /// The heading's display text: <see cref="Name"/> verbatim for the inline heading,
    /// uppercased for a street card.
    /// </summary>
    public string DisplayName => IsCard ? Name.ToUpperInvariant() : Name;

    /// <summary>The street's board slice; null on preflop.</summary>
    public string? Board { get; }
    /// <summary>
    /// False for both null (preflop) and an empty slice.
    /// </summary>
    public bool HasBoard => !string.IsNullOrEmpty(Board);

    public IReadOnlyList<DrillDayDecisionRowViewModel> Decisions { get; }
}

/// <summary>
/// One decision point on an expanded hand's street: the action taken, its EV lost, the
/// solver's action, and — where the data has it — the strategy breakdown and solver bar.
/// </summary>
public sealed partial class DrillDayDecisionRowViewModel : ObservableObject
{
    private readonly Action? _launchSimBrowser;
    private readonly List<DrillDayUnscoredRowViewModel> _unscored = new();

    public DrillDayDecisionRowViewModel(
        DrillInsightsDecisionStat decision,
        Action? launchSimBrowser,
        bool showsStrategy = false,
        bool showsSimLink = true,
        bool showsRating = true)
    {
        _launchSimBrowser = launchSimBrowser;
        ShowsStrategy = showsStrategy;
        ShowsSimLink = showsSimLink;
        ShowsRating = showsRating;
        State = decision.State;
        HeroAction = decision.HeroAction;
        SolverAction = decision.SolverAction;
        // Ordinal, case-sensitive comparison: "Call" against "Call" is no alternative, "Call"
        // against "Fold" is.
        HasSolverAlternative = !string.IsNullOrEmpty(decision.SolverAction)
            && decision.SolverAction != decision.HeroAction;
        // Shared with unscored rows through FormatEv, so both always end in " EV".
        EvText = FormatEv(decision.EvLossBb);
        Rating = decision.Rating;
        RatingLabel = decision.Rating.ToString();
        Strategy = decision.Strategy;
        SolverBar = decision.SolverBar;
        BoardCards = decision.BoardCards;
    }

    public DrillDecisionState State { get; }

    public string HeroAction { get; }
    public string? SolverAction { get; }
    public bool HasSolverAlternative { get; }
    public string EvText { get; }

    /// <summary>
    /// How good this decision was — drives <see cref="RatingLabel"/>, the row chip.
    /// </summary>
    public DecisionRating Rating { get; }

    /// <summary>What <see cref="Rating"/> reads as.</summary>
    public string RatingLabel { get; }

    /// <summary>
    /// Plays on this decision that were not counted toward its score.
    /// </summary>
    public IReadOnlyList<DrillDayUnscoredRowViewModel> Unscored => _unscored;
    /// <summary>
    /// The list raises no change notification, so this and Unscored only show what AddUnscored
    /// added before the view read them.
    /// </summary>
    public bool HasUnscored => _unscored.Count > 0;

    /// <summary>Null until a strategy snapshot exists for this decision.</summary>
    public PlayerRangeDisplayModel? Strategy { get; }
    /// <summary>
    /// Unlike HasSolverBar, this ignores ShowsStrategy.
    /// </summary>
    public bool HasStrategy => Strategy != null;
    public SolverBarModel? SolverBar { get; }

    /// <summary>
    /// Whether the strategy and the solver bar are shown.
    /// </summary>
    public bool ShowsStrategy { get; }
    /// <summary>
    /// Needs both the flag and a bar; a bar with ShowsStrategy false stays hidden.
    /// </summary>
    public bool HasSolverBar => ShowsStrategy && SolverBar != null;

    /// <summary>Whether the "Review in simulation browser" affordance shows.</summary>
    public bool ShowsSimLink { get; }

    /// <summary>Whether the rating chip shows.</summary>
    public bool ShowsRating { get; }

    /// <summary>
    /// The board this decision happened on, for the "Review in simulation browser" affordance.
    /// </summary>
    public string BoardCards { get; }

    /// <summary>
    /// With no callback the link stays hidden even when ShowsSimLink is true.
    /// </summary>
    public bool CanReviewInSimBrowser => ShowsSimLink && _launchSimBrowser != null;

    internal void AddUnscored(DrillInsightsDecisionStat decision) =>
        _unscored.Add(new DrillDayUnscoredRowViewModel(decision));

    internal static string FormatEv(double evLossBb) => TextFormatters.FormatEvLost(evLossBb, 2, false) + " EV";

    /// <summary>
    /// The generated LaunchSimBrowserCommand is a no-op when no callback was passed.
    /// </summary>
    [RelayCommand]
    private void LaunchSimBrowser() => _launchSimBrowser?.Invoke();
}

/// <summary>One play that was not counted toward the decision's score.</summary>
public sealed class DrillDayUnscoredRowViewModel
{
    public DrillDayUnscoredRowViewModel(DrillInsightsDecisionStat decision)
    {
        // Every state other than Continued reads as "Not counted".
        TagLabel = decision.State == DrillDecisionState.Continued ? "Also tried" : "Not counted";
        Detail = decision.HeroAction + " · " + DrillDayDecisionRowViewModel.FormatEv(decision.EvLossBb);
    }

    /// <summary>"Also tried" or "Not counted".</summary>
    public string TagLabel { get; }

    /// <summary>The action taken and its EV lost.</summary>
    public string Detail { get; }
}

/// <summary>
/// One day in the drill history table; days without activity show "—" in every numeric column.
/// </summary>
public sealed class DrillDayRowViewModel
{
    private const string EmptyValue = "—";

    public DrillDayRowViewModel(DrillDayActivity activity)
    {
        Date = activity.Date;
        HasActivity = activity.HasActivity;
        // Invariant culture keeps the month abbreviation in English whatever the user's culture.
        DateLabel = activity.Date.ToString("MMM d, yyyy", CultureInfo.InvariantCulture);
        DrillsDisplay = HasActivity ? activity.DrillCount.ToString() : EmptyValue;
        // "0%" scales by 100 and rounds, e.g. 0.42 gives "42%"; unlike the date, this uses the
        // current culture.
        BestDisplay = HasActivity ? activity.BestPlayRate.ToString("0%") : EmptyValue;
        // No minus sign here, unlike hand rows: 1.234 gives "1.23 bb".
        EvLossDisplay = HasActivity ? $"{activity.EvLossBb:0.##} bb" : EmptyValue;
    }

    public DateOnly Date { get; }
    public bool HasActivity { get; }
    public string DateLabel { get; }
    public string DrillsDisplay { get; }
    public string BestDisplay { get; }
    public string EvLossDisplay { get; }
}
