/*
 * Holds the state of a page showing one day of drills: a list of session headers and hand rows,
 * plus a drawer that shows one hand's decisions grouped by street. LoadAsync fetches the day's
 * detail and passes it to Apply, which builds fresh rows and merges them into Rows so unchanged
 * rows stay in place. Each hand row carries a delegate that calls ShowDecisions, which records the
 * open hand and its key and fills the Context* properties and Streets. BackToHands clears that
 * drawer state, and toggling unscored actions rebuilds Streets from the open hand.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Features.Shared.Services;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

/// <summary>
/// Page-level state for one day of drilling. It deliberately avoids Avalonia
/// types: tests can exercise navigation and aggregation by constructing fake
/// stats and checking this object directly.
/// </summary>
public sealed partial class DrillDayDetailViewModel : ObservableObject
{
    private readonly IDrillInsightsService? _insightsService;
    /// <summary>
    /// The hand shown in the drawer. ShowDecisions sets it, BackToHands clears it, and
    /// RebuildStreets and the sim-browser command read it; null means no drawer is open.
    /// </summary>
    private DrillInsightsHandStat? _openHand;

    [ObservableProperty] private string? _title;
    [ObservableProperty] private string? _bestDisplay;
    [ObservableProperty] private string? _drillCountDisplay;
    [ObservableProperty] private string? _evLossDisplay;
    [ObservableProperty] private bool _isLoading;
    [ObservableProperty] private bool _showsDaySummary = true;
    [ObservableProperty] private bool _showsHandMeta;
    [ObservableProperty] private bool _showsBackLink = true;
    [ObservableProperty] private bool _showsDecisionSimLink = true;
    [ObservableProperty] private bool _showsStrategy;
    [ObservableProperty] private bool _showsHandStats;
    /// <summary>
    /// Also raises a change for StreetSpacing, because that value is computed from this flag and
    /// has no backing field of its own.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(StreetSpacing))]
    private bool _usesStreetCards;

    [ObservableProperty] private bool _isShowingDecisions;
    [ObservableProperty] private bool _showUnscoredActions;
    [ObservableProperty] private string? _contextScenario;
    [ObservableProperty] private string? _contextTime;
    [ObservableProperty] private string? _contextStats;
    [ObservableProperty] private string? _contextTitle;
    [ObservableProperty] private DecisionRating _contextRating;
    [ObservableProperty] private string _contextHoleCards = "";
    [ObservableProperty] private string _contextBoardCards = "";
    [ObservableProperty] private string? _contextAccuracy;
    [ObservableProperty] private string? _contextEv;
    [ObservableProperty] private string? _contextDecisions;
    [ObservableProperty] private bool _canReviewHandInSimBrowser;

    /// <summary>
    /// The spacing is 8 when street cards are drawn and 16 otherwise.
    /// </summary>
    public double StreetSpacing => UsesStreetCards ? 8 : 16;

    public ObservableCollection<DrillDayDetailRowViewModel> Rows { get; } = new();
    public ObservableCollection<DrillDayStreetViewModel> Streets { get; } = new();

    public DrillDayDetailViewModel(IDrillInsightsService insightsService)
    {
        // This constructor stores the service that LoadAsync needs; the parameterless constructor
        // leaves it null, so only Apply can fill that instance.
        _insightsService = insightsService;
    }

    /// <summary>Design-time constructor.</summary>
    public DrillDayDetailViewModel() { }

    public async Task LoadAsync(DateOnly date, CancellationToken token = default)
    {
        // The title is set before loading starts, so it shows the requested date even if the fetch
        // throws.
        Title = FormatDate(date);
        IsLoading = true;
        // Closing the drawer first means IsShowingDecisions is false when Apply runs here, so a
        // load never reopens a drawer; only a direct call to Apply can refresh an open one in
        // place.
        BackToHands();
        Rows.Clear();
        try
        {
            if (_insightsService is null) throw new InvalidOperationException(
                "This view model was built without an insights service; call Apply instead.");
            // IsLoading is reset in the finally block even when the service throws or the token
            // cancels.
            Apply(await _insightsService.GetDayDetailAsync(date, token));
        }
        finally { IsLoading = false; }
    }

    public static string FormatDate(DateOnly date)
        => date.ToString("MMM d, yyyy", System.Globalization.CultureInfo.CurrentCulture);

    public void Apply(DrillInsightsDayDetail detail)
    {
        // Captured before any row is built, so the loop below compares against the hand that was
        // open before this data arrived.
        var open = _openHandKey;
        System.Action? reopen = null;
        BestDisplay = detail.Summary.BestPlayRate.ToString("0%");
        DrillCountDisplay = detail.Summary.DrillCount.ToString();
        EvLossDisplay = $"{detail.Summary.EvLossBb:0.##} bb";
        var next = new System.Collections.Generic.List<DrillDayDetailRowViewModel>();
        // With hand meta shown, hands are numbered with one continuous per-day
        // index instead of per session.
        var solverRun = ShowsHandMeta
            ? detail.Sessions.Sum(x => x.Hands.Count) : 0;
        var position = 0;
        for (var s = 0; s < detail.Sessions.Count; s++)
        {
            var session = detail.Sessions[s];
            if (!ShowsHandMeta)
                next.Add(DrillDayDetailRowViewModel.Header(
                    session.Time, session.Scenario, s == 0));
            for (var h = 0; h < session.Hands.Count; h++)
            {
                var hand = session.Hands[h];
                // With meta, numbers count down across the day: sessions of 3 and 2 hands give
                // 5,4,3,2,1. Without meta they count down per session: 3,2,1 then 2,1.
                var handNumber = ShowsHandMeta ? solverRun - position : session.Hands.Count - h;
                var row = DrillDayDetailRowViewModel.Hand(
                    hand,
                    ShowsHandMeta ? position < solverRun - 1 : h < session.Hands.Count - 1,
                    ShowsHandMeta ? DescribeHandMeta(hand, handNumber) : null,
                    ShowsHandMeta ? DrillDayDecisionRowViewModel.FormatEv(hand.EvLossBb) : null);
                var title = ShowsHandMeta ? $"Hand #{handNumber}" : null;
                // Key, not hand: two rows can carry an equal (same-valued record) hand.
                var key = (session.Key, handNumber);
                row.OpenDecisions = () => ShowDecisions(
                    hand, session.Scenario, session.Time, title, key);
                next.Add(row);
                position++;
                // A reload must refresh the open drawer in place: re-point
                // the row's delegate and reopen it with the new data.
                if (IsShowingDecisions && open == key) reopen = row.OpenDecisions;
            }
        }
        MergeRows(next);
        // If the open hand's key is not found in the new data, the drawer is closed rather than
        // left showing stale decisions.
        if (reopen is not null) reopen();
        else if (IsShowingDecisions) BackToHands();
    }

    /// <summary>Updates only the rows which differ instead of clearing and
    /// recreating them.</summary>
    private void MergeRows(
        System.Collections.Generic.IReadOnlyList<DrillDayDetailRowViewModel> next)
    {
        var prefix = 0;
        // Leading rows that draw the same are kept as objects, so the view does not redraw them.
        while (prefix < Rows.Count && prefix < next.Count && Rows[prefix].DrawsSameAs(next[prefix]))
        {
            // The kept row takes the new row's delegate so it opens the fresh hand.
            Rows[prefix].OpenDecisions = next[prefix].OpenDecisions;
            prefix++;
        }

        var suffix = 0;
        // The bounds subtract prefix so the suffix scan never reuses rows already matched from the
        // front.
        while (suffix < Rows.Count - prefix && suffix < next.Count - prefix
               && Rows[^(1 + suffix)].DrawsSameAs(next[^(1 + suffix)]))
        {
            Rows[^(1 + suffix)].OpenDecisions = next[^(1 + suffix)].OpenDecisions;
            suffix++;
        }

        // Example: old [A,B,C,D] and new [A,X,Y,Z,D] give prefix 1 and suffix 1, so oldMiddle is 2
        // and newMiddle is 3. B and C are replaced by X and Y, then Z is inserted at index 3.
        var oldMiddle = Rows.Count - prefix - suffix;
        var newMiddle = next.Count - prefix - suffix;
        for (var i = 0; i < Math.Min(oldMiddle, newMiddle); i++)
            Rows[prefix + i] = next[prefix + i];
        for (var i = oldMiddle; i < newMiddle; i++)
            Rows.Insert(prefix + i, next[prefix + i]);
        // Removes surplus middle rows from the back of the middle, so the indexes of rows still to
        // be removed do not shift.
        for (var i = oldMiddle; i > newMiddle; i--)
            Rows.RemoveAt(prefix + i - 1);
    }

    private static string DescribeHandMeta(DrillInsightsHandStat hand, int handNumber)
    {
        var scored = hand.Decisions.Where(d => d.State == DrillDecisionState.Scored).ToList();
        // Only scored decisions count toward accuracy; a hand with none shows ACC 0%.
        var accuracy = scored.Count > 0 ? scored.Average(d => d.Accuracy) : 0.0;
        var decisionWord = scored.Count == 1 ? "1 decision" : $"{scored.Count} decisions";
        return $"#{handNumber} · {decisionWord} · ACC {accuracy:0%}";
    }

    private (string SessionKey, int Hand)? _openHandKey;

    private void ShowDecisions(
        DrillInsightsHandStat hand, string scenario, string time,
        string? title = null, (string SessionKey, int Hand)? key = null)
    {
        _openHand = hand;
        _openHandKey = key;
        ContextTitle = title;
        ContextRating = hand.WorstRating;
        ContextHoleCards = hand.HoleCards;
        ContextBoardCards = hand.BoardCards;
        ContextScenario = scenario + " drill";
        ContextTime = time;
        ContextStats = DescribeHand(hand);
        CanReviewHandInSimBrowser = hand.CanReviewInSimBrowser;
        var scored = hand.Decisions.Where(d => d.State == DrillDecisionState.Scored).ToList();
        // With no scored decisions, accuracy shows a dash here, not the 0% used in the row meta.
        ContextAccuracy = scored.Count > 0 ? $"{scored.Average(d => d.Accuracy):0%}" : "—";
        // A loss of zero or less shows as 0.00; a positive loss is shown negated with a minus
        // sign.
        ContextEv = hand.EvLossBb <= 0 ? "0.00" : $"−{hand.EvLossBb:0.00}";
        ContextDecisions = scored.Count.ToString();
        // Streets are rebuilt before IsShowingDecisions turns true, so the drawer opens with its
        // contents already filled.
        RebuildStreets();
        IsShowingDecisions = true;
    }

    partial void OnShowUnscoredActionsChanged(bool value) => RebuildStreets();

    [RelayCommand]
    private void LaunchHandInSimBrowser()
    {
        // Does nothing when no hand is open or the open hand cannot be reviewed.
        if (_openHand is { CanReviewInSimBrowser: true } spot)
            LaunchSimBrowser(spot);
    }

    /// <summary>One-line summary shown in the back-nav top bar: the
    /// best-play rate, retries and EV loss in bb.</summary>
    private static string DescribeHand(DrillInsightsHandStat hand)
    {
        var scored = hand.Decisions.Where(d => d.State == DrillDecisionState.Scored).ToList();
        var bestPlay = scored.Count > 0
            ? (double)scored.Count(d => d.Rating is DecisionRating.Best or DecisionRating.Excellent) / scored.Count
            : 0.0;
        // Rejected and continued decisions both count as retries, whether or not they were scored.
        var retries = hand.Decisions.Count(d => d.State is DrillDecisionState.Rejected or DrillDecisionState.Continued);
        var parts = new System.Collections.Generic.List<string> { $"{bestPlay:0%} Best" };
        if (retries > 0) parts.Add(retries == 1 ? "1 retry" : $"{retries} retries");
        parts.Add(TextFormatters.FormatEvLossAbsolute(hand.EvLossBb, 2, true) + " bb EV loss");
        return string.Join(" · ", parts);
    }

    /// <summary>
    /// Groups the open hand's decisions into streets by their board cards.
    /// Unscored actions attach to the preceding scored decision.
    /// </summary>
    private void RebuildStreets()
    {
        Streets.Clear();
        if (_openHand is null) return;
        string? currentBoard = null;
        System.Collections.Generic.List<DrillDayDecisionRowViewModel>? currentRows = null;
        DrillDayDecisionRowViewModel? currentDecision = null;
        var result = new System.Collections.Generic.List<DrillDayStreetViewModel>();
        foreach (var decision in _openHand.Decisions)
        {
            // A new street starts whenever the board string changes from the previous decision's
            // board, so decisions must arrive in play order.
            if (currentRows is null || decision.BoardCards != currentBoard)
            {
                currentBoard = decision.BoardCards;
                currentRows = new System.Collections.Generic.List<DrillDayDecisionRowViewModel>();
                currentDecision = null;
                result.Add(new DrillDayStreetViewModel(
                    StreetName(currentBoard.Length / 2), currentBoard, currentRows, UsesStreetCards));
            }
            // An unscored action that opens a street has no decision to attach to, so it falls
            // through and becomes its own row.
            if (decision.State is not DrillDecisionState.Scored && currentDecision is not null)
            {
                if (ShowUnscoredActions) currentDecision.AddUnscored(decision);
                continue;
            }

            // Only scored decisions that allow review get a sim-browser action; other rows get
            // null.
            Action? farAction = decision.State is DrillDecisionState.Scored
                && decision.CanReviewInSimBrowser
                ? () => LaunchSimBrowser(decision)
                : null;
            currentDecision = new DrillDayDecisionRowViewModel(
                decision, farAction, ShowsStrategy, ShowsDecisionSimLink,
                showsRating: !UsesStreetCards);
            currentRows.Add(currentDecision);
        }
        foreach (var street in result.Where(s => s.Decisions.Count > 0)) Streets.Add(street);
    }

    [RelayCommand]
    private void BackToHands()
    {
        IsShowingDecisions = false;
        _openHand = null;
        _openHandKey = null;
        Streets.Clear();
    }

    /// <summary>Derives the street from the board card count.</summary>
    private static string StreetName(int boardCardCount) => boardCardCount switch
    {
        0 => "Preflop", 3 => "Flop", 4 => "Turn", 5 => "River", _ => "Postflop"
    };

    /// <summary>
    /// Opens SimBrowser scoped to one drill spot.
    /// </summary>
    private static void LaunchSimBrowser(DrillInsightsStat spot)
    {
        var context = new SpotReviewContext(
            spot.HoleCards, spot.HeroPosition, spot.FullLineNodeId ?? spot.NodeId);
        // PokerSimId is unwrapped with Value, which throws if it is null; both callers check
        // CanReviewInSimBrowser before reaching this.
        NavigationRequestMessage.SimBrowserFromSpot(spot.PokerSimId!.Value, spot.NodeId, context).Send();
    }
}
