/*
 * Builds the end-of-drill summary dialog's state from the played hands' histories, the score, the
 * best streak and the drill type. The constructor picks the hand to feature as the biggest
 * blunder, averages the decision ratings, then runs ApplyHistory for counts, EV and accuracy, and
 * finally builds a blunder sentence from the hand it picked. The computed display and verdict
 * properties read those observable fields, and the NotifyPropertyChangedFor attributes refresh
 * them in bindings. The Close and PlayAgain commands store the response that ProduceResult returns
 * and then close the dialog, while ReviewBiggestBlunder sends a navigation request instead.
 */
using System.Collections.ObjectModel;
using DrillType = Belrirel.Core.Drills.Models.DrillType;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Drills;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Features.Routes.States;
using Belrirel.Ui.Features.Shared.Messages;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillSummaryViewModel : RequestViewModelBase<DrillSummaryResponse>
{
    /// <summary>
    /// DrillTypeName and IsLeaderboard are computed from DrillType, so a change here must notify
    /// them too.
    /// </summary>
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(DrillTypeName), nameof(IsLeaderboard))]
    private DrillType _drillType;
    [ObservableProperty] private ObservableCollection<DrillGameHistory> _drillGameHistories;
    [ObservableProperty] private int _handCount;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(EvLostDisplayText))]
    private decimal _evDiff;
    [ObservableProperty] private decimal _avgEvDiff;
    [ObservableProperty] private decimal _avgAccuracy;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(PointsDisplayText))]
    private float _score;
    [ObservableProperty] private double _averageRating;
    [ObservableProperty] private int _bestStreak;
    [ObservableProperty] private int _goodPlusDecisions;
    [ObservableProperty] private int _decisionCount;
    [ObservableProperty] private ObservableCollection<DrillRatingTallyViewModel> _ratingTallies = [];
    /// <summary>
    /// Every Blunder* display property reads this hand, directly or through WorstBlunderAction, so
    /// setting it raises change events for all of them.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasBiggestBlunder), nameof(BlunderHeroCards), nameof(BlunderBoardCards),
        nameof(BlunderIsPreflop), nameof(BlunderPlayed), nameof(BlunderBest),
        nameof(BlunderRating), nameof(BlunderCost), nameof(BlunderPlayedColor), nameof(BlunderBestColor))]
    private DrillGameHistory? _biggestBlunderHand;
    /// <summary>
    /// The verdict texts and AccuracyFraction all derive from this value.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(VerdictTitle), nameof(VerdictDetail), nameof(Verdict), nameof(AccuracyFraction))]
    private float _accuracyPercentage;
    [ObservableProperty] private string _biggestBlunderMessage;

    // --- Shared Properties ---
    private static readonly DecisionRating[] _displayedRatings =
    [
        DecisionRating.Brilliant,
        DecisionRating.Best,
        DecisionRating.Excellent,
        DecisionRating.Good,
        DecisionRating.Inaccuracy,
        DecisionRating.Mistake,
        DecisionRating.Blunder
    ];
    /// <summary>
    /// Starts as Close, so the dialog still reports Close if it is dismissed without either command
    /// running.
    /// </summary>
    private DrillSummaryResponse _drillSummaryResponse = DrillSummaryResponse.Close;
    public override DrillSummaryResponse ProduceResult() => _drillSummaryResponse;
    /// <summary>
    /// Cancelling always yields Close, whatever a command may have stored.
    /// </summary>
    protected DrillSummaryResponse ProduceCancelResult() => DrillSummaryResponse.Close;


    public DrillSummaryViewModel(
        ObservableCollection<DrillGameHistory> drillGameHistories,
        float score,
        int bestStreak,
        DrillType drillType)
    {
        // These are assigned before the queries below because those queries read
        // DrillGameHistories.
        DrillGameHistories = drillGameHistories;
        BestStreak = bestStreak;
        Score = score;
        DrillType = drillType;

        // Find the biggest blunder before applying history metrics
        BiggestBlunderHand = DrillGameHistories
            .Where(h => h.HeroActions.Any(a => a.IsFirstAttempt && a.DecisionRating == DecisionRating.Blunder))
            .OrderByDescending(h => h.HeroActions.Max(a => a.EvDiff))
            .FirstOrDefault();
        // DefaultIfEmpty supplies one null when no rated first-attempt action exists, and the
        // lambda maps it to 0.0, so Average does not throw on an empty sequence. Otherwise this is
        // the mean of the enum values cast to double.
        AverageRating = DrillGameHistories
            .SelectMany(x => x.HeroActions.Where(a => a.IsFirstAttempt && a.DecisionRating != DecisionRating.Unrated))
            .DefaultIfEmpty()
            .Average(h => h == null ? 0.0 : (double)h.DecisionRating);
        // This must run after BiggestBlunderHand is set and before GenerateBlunderMessage, because
        // the message reads the blunder properties.
        ApplyHistory(DrillGameHistories);

        // Generate the summary message based on the blunder found above
        BiggestBlunderMessage = GenerateBlunderMessage();
    }

    private void ApplyHistory(IList<DrillGameHistory> histories)
    {
        HandCount = histories.Count;

        // Only first attempts count toward every metric below, so retries within a hand do not
        // change the stats.
        var firstAttemptActions = histories
            .SelectMany(h => h.HeroActions)
            .Where(action => action.IsFirstAttempt)
            .ToList();

        DecisionCount = firstAttemptActions.Count;
        // Ratings run best to worst after Unrated: only Good or better count.
        GoodPlusDecisions = firstAttemptActions.Count(d => d.DecisionRating is > DecisionRating.Unrated and <= DecisionRating.Good);
        EvDiff = firstAttemptActions.Sum(d => d.EvDiff);
        var countsByRating = firstAttemptActions
            .GroupBy(d => d.DecisionRating)
            .ToDictionary(g => g.Key, g => g.Count());
        // There is a tally for every rating in a fixed order, and a missing rating shows 0.
        // Unrated, outside the list, still counts toward the DecisionCount denominator.
        RatingTallies = new ObservableCollection<DrillRatingTallyViewModel>(
            _displayedRatings.Select(rating => new DrillRatingTallyViewModel(
                rating,
                countsByRating.GetValueOrDefault(rating),
                DecisionCount)));

        // Both averages fall back to 0 when there are no decisions. That avoids a division by zero
        // here and the exception Average throws on an empty list.
        AvgEvDiff = DecisionCount > 0 ? EvDiff / DecisionCount : 0m;
        AvgAccuracy = DecisionCount > 0 ? firstAttemptActions.Average(d => d.Accuracy) : 0m;
        // This converts a fraction into a percentage, for example 0.875 becomes 87.5, which
        // Verdict then maps to Good.
        AccuracyPercentage = (float)AvgAccuracy * 100f;
    }

    // --- Scoring Verdict (pure functions of AccuracyPercentage) ---

    public double AccuracyFraction => AccuracyPercentage / 100.0;

    private string GenerateBlunderMessage()
    {
        // Both guards return an empty message, so the view gets text only when a featured hand and
        // its worst action exist.
        if (BiggestBlunderHand is null) return "";

        var blunder = WorstBlunderAction;
        if (blunder is null) return "";

        var cardsStr = FormatCards(BiggestBlunderHand.HeroCards);
        // An empty board becomes the literal "preflop", which GetBoardString passes through
        // unchanged instead of prefixing "on".
        var boardStr = blunder.BoardSnapshot.Any() ? FormatCards(blunder.BoardSnapshot) : "preflop";
        // Uses the absolute value, so a sign never shows, for example -1.456 becomes "1.46". Some
        // templates add their own minus sign.
        var evDropStr = Math.Abs(blunder.EvDiff).ToString("0.##");

        var templates = new[]
        {
            $"You had {cardsStr} {GetBoardString(boardStr)} and chose {blunder.HeroAction} instead of {ToActionParticiple(blunder.SolverAction)}. This cost you {evDropStr}bb.",
            $"With {cardsStr} {GetBoardString(boardStr)}, the solver recommends {ToActionParticiple(blunder.SolverAction)}, but you went with {ToActionParticiple(blunder.HeroAction)}. That's -{evDropStr}bb.",
            $"Solver recommends {ToActionParticiple(blunder.SolverAction)} with {cardsStr} {GetBoardString(boardStr)}, but you decided to {blunder.HeroAction}. That cost you: {evDropStr}bb.",
            $"Holding {cardsStr} {GetBoardString(boardStr)}, you picked {ToActionParticiple(blunder.HeroAction)} when {ToActionParticiple(blunder.SolverAction)} was the better play. EV loss: {evDropStr}bb.",
            $"Your {cardsStr} {GetBoardString(boardStr)} was a clear spot to {blunder.SolverAction}. However, you chose {ToActionParticiple(blunder.HeroAction)}. Price: {evDropStr}bb.",
            $"When you held {cardsStr} {GetBoardString(boardStr)}, the GTO play was {ToActionParticiple(blunder.SolverAction)}, not {ToActionParticiple(blunder.HeroAction)}. That's {evDropStr}bb in EV.",
            $"With {cardsStr} {GetBoardString(boardStr)}, the solver prefers {ToActionParticiple(blunder.SolverAction)} instead of {ToActionParticiple(blunder.HeroAction)}. Impact: -{evDropStr}bb.",
            $"In this spot with {cardsStr} {GetBoardString(boardStr)}, {ToActionParticiple(blunder.SolverAction)} performs better than {ToActionParticiple(blunder.HeroAction)}. EV difference: {evDropStr}bb.",
            $"You had {cardsStr} {GetBoardString(boardStr)} and went for {ToActionParticiple(blunder.HeroAction)}. The solver would have chosen {ToActionParticiple(blunder.SolverAction)}. Cost: {evDropStr}bb."
        };

        // A fresh Random is made on each call and one template is picked at random, so the wording
        // can differ each time the summary is built.
        var rnd = new Random();
        return templates[rnd.Next(templates.Length)];
    }

    // --- Blunder Card Helpers ---

    private static string FormatCardWithEmoji(string card)
    {
        // Strings shorter than two characters come back unchanged. For longer ones only the first
        // two characters are used.
        if (string.IsNullOrEmpty(card) || card.Length < 2) return card;
        var rank = card[0];
        var suitChar = card[1];
        // Each suit letter maps to its suit symbol followed by U+FE0E, the text-presentation
        // selector, so it renders as text rather than as an emoji glyph. An unknown suit letter is
        // kept as it is.
        var suitEmoji = suitChar switch
        {
            'c' => "♣\uFE0E",
            'd' => "♦\uFE0E",
            'h' => "♥\uFE0E",
            's' => "♠\uFE0E",
            _ => card[1].ToString()
        };
        // For example, "Ah" becomes "A" followed by the heart symbol.
        return $"{rank}{suitEmoji}";
    }

    private static string FormatCards(IEnumerable<string> cards)
    {
        // Cards are joined with no separator, so a board reads as one run of rank and suit pairs.
        return string.Join("", cards.Select(FormatCardWithEmoji));
    }

    private static string GetBoardString(string board)
    {
        if (string.IsNullOrEmpty(board))
            return "preflop";
        if (board == "preflop")
            return board;
        return $"on {board}";
    }

    private static string ToActionParticiple(string action)
    {
        if (string.IsNullOrEmpty(action)) return action;
        // Splits only at the first space, so any size text stays in rest. Everything is
        // lower-cased first, so rest is lower-case too.
        var parts = action.ToLower().Split(' ', 2);
        var baseWord = parts[0].ToLower();
        var rest = parts.Length > 1 ? $" {parts[1]}" : "";

        var transformed = baseWord switch
        {
            "check" => "checking",
            "fold" => "folding",
            "call" => "calling",
            "bet" => "betting",
            "raise" => "raising",
            _ => baseWord
        };
        // Only the first letter is capitalised, for example "Raise 2.5BB" becomes "Raising 2.5bb".
        // An unknown verb keeps its word and is only capitalised.
        return char.ToUpper(transformed[0]) + transformed[1..] + rest;
    }

    // --- Commands ---

    [RelayCommand]
    private void Close()
    {
        // The response is stored before TryClose so that ProduceResult returns it when the dialog
        // closes.
        _drillSummaryResponse = DrillSummaryResponse.Close;
        TryClose();
    }

    [RelayCommand]
    private void PlayAgain()
    {
        _drillSummaryResponse = DrillSummaryResponse.PlayAgain;
        TryClose();
    }

    [RelayCommand]
    private void ReviewBiggestBlunder()
    {
        // Both the featured hand and its worst action are needed, because the spot context comes
        // from the hand and the node comes from the action.
        if (WorstBlunderAction is not { } blunderAction || BiggestBlunderHand is null) return;

        var context = new SpotReviewContext(
            BiggestBlunderHand.HeroHand,
            BiggestBlunderHand.HeroPosition,
            BiggestBlunderHand.EndingNodeId);

        // Opens the sim browser at the blunder's node and leaves this dialog open.
        NavigationRequestMessage
            .SimBrowserFromSpot(BiggestBlunderHand.PokerSimId, blunderAction.NodeId, context)
            .Send();
    }

    // --- Blunder Display Properties ---

    public string DrillTypeName => DrillType switch
    {
        DrillType.Normal     => "Custom drill",
        DrillType.Leaderboard => "Leaderboard drill",
        _                    => "Drill",
    };

    public bool IsLeaderboard => DrillType == DrillType.Leaderboard;

    /// <summary>
    /// Takes the hero action with the largest EvDiff from all actions in the hand. It is not
    /// limited to first attempts or to the Blunder rating, and it is recomputed on every read.
    /// </summary>
    private DrillHeroAction? WorstBlunderAction => BiggestBlunderHand?.HeroActions
        .MaxBy(a => a.EvDiff);

    public bool HasBiggestBlunder => BiggestBlunderHand is not null && WorstBlunderAction is not null;


    public string BlunderHeroCards => string.Concat(BiggestBlunderHand?.HeroCards ?? []);
    public string BlunderBoardCards => string.Concat(WorstBlunderAction?.BoardSnapshot ?? []);
    /// <summary>
    /// The board counts as preflop when its snapshot joins to an empty string.
    /// </summary>
    public bool BlunderIsPreflop => BlunderBoardCards.Length == 0;
    public string BlunderPlayed => WorstBlunderAction?.HeroAction ?? "";
    public string BlunderBest => WorstBlunderAction?.SolverAction ?? "";
    public string BlunderPlayedColor => GetActionColor(WorstBlunderAction?.ChosenOption);
    public string BlunderBestColor => GetActionColor(WorstBlunderAction?.SolverOption);

    /// <summary>
    /// A null option gives a null colour, so the view gets no colour when there is no blunder.
    /// </summary>
    private static string? GetActionColor(DrillStrategyOption? option) =>
        option is null ? null : PokerActionStyler.GetActionColor(option.ActionType, option.BetSizeIndex, option.IsAllin);
    public DecisionRating BlunderRating => WorstBlunderAction?.DecisionRating ?? DecisionRating.Unrated;
    /// <summary>
    /// Unlike EvLostDisplayText, this adds a " bb" unit suffix and is empty when there is no
    /// blunder.
    /// </summary>
    public string BlunderCost => WorstBlunderAction is null
        ? ""
        : TextFormatters.FormatEvLost(WorstBlunderAction.EvDiff, 2, true) + " bb";

    public string EvLostDisplayText => TextFormatters.FormatEvLost(EvDiff, 2, true);
    /// <summary>
    /// Keeps at most one decimal, for example 12.34 becomes "12.3".
    /// </summary>
    public string PointsDisplayText => Score.ToString("0.#");

    /// <summary>
    /// The arms are checked from the top, so each tier takes the range from its threshold up to the
    /// next one. For example, 89.9 gives Good, and only 100 or more gives Perfect.
    /// </summary>
    public VerdictTier Verdict => AccuracyPercentage switch
    {
        >= 100f => VerdictTier.Perfect,
        >= 90f  => VerdictTier.Excellent,
        >= 80f  => VerdictTier.Good,
        >= 70f  => VerdictTier.Average,
        >= 60f  => VerdictTier.NotBad,
        _       => VerdictTier.Poor
    };

    /// <summary>
    /// The discard arm only applies to a VerdictTier value other than the six that Verdict returns.
    /// </summary>
    public string VerdictTitle => Verdict switch
    {
        VerdictTier.Perfect  => "Perfect session.",
        VerdictTier.Excellent => "Nearly perfect.",
        VerdictTier.Good     => "Great session.",
        VerdictTier.Average  => "Solid session.",
        VerdictTier.NotBad   => "Not bad.",
        VerdictTier.Poor     => "Rough session.",
        _                    => "Unrated."
    };

    public string VerdictDetail => Verdict switch
    {
        VerdictTier.Perfect    => "You made zero mistakes. Keep it up!",
        VerdictTier.Excellent  => "Well played, you crushed that session.",
        VerdictTier.Good       => "Just a few spots to improve. Keep it up.",
        VerdictTier.Average    => "You made the right play most of the time.",
        VerdictTier.NotBad     => "Some good plays, some EV left on the table.",
        VerdictTier.Poor       => "Try again when you're ready. You got this!",
        _                      => "Unrated."
    };
}
