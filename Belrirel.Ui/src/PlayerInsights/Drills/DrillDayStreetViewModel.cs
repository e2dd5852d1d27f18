using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Domain.Hand.Board;
using Belrirel.Ui.Features.Hand.Presentation;
using Belrirel.Core.Cards;
using Belrirel.Core.Hand.Actions;
using Belrirel.Core.Scoring;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public sealed partial class DrillDayStreetViewModel : ObservableObject
{
    /// <summary>
    /// Only Rating, IsFullyLoaded and Decisions can change after construction. Every other value is
    /// fixed for the row's lifetime, so a change to those means building a new row.
    /// </summary>
    public DrillDayStreetViewModel(
        string name,
        DecisionRating rating,
        bool isFullyLoaded,
        IReadOnlyList<DrillDayDecisionRowViewModel> decisions,
        string? evTrailing = null,
        EvHistoryEntry? evInline = null,
        ActionType? executedAction = null,
        BoardStreetSnapshot? incomingBoardSnapshot = null,
        ActionHistorySnapshot? actionHistorySnapshot = null,
        int? focusOffsetOverride = null)
    {
        Name = name;
        Rating = rating;
        IsFullyLoaded = isFullyLoaded;
        Decisions = decisions;
        EvTrailing = evTrailing;
        EvInline = evInline;
        ExecutedAction = executedAction;
        IncomingBoardSnapshot = incomingBoardSnapshot;
        ActionHistorySnapshot = actionHistorySnapshot;
        FocusOffsetOverride = focusOffsetOverride;
        // Defaults to the display name. An object initializer runs after this constructor, so a
        // loader-supplied key replaces it, and that includes an explicit null.
        source_street_key = name;
    }

    /// <summary>
    /// Caps' canonical street code for this row's source. Set by the loader
    /// from the decision's <c>profileSource.streetKey</c> (capoo emits
    /// <c>"flop" | "turn" | "river"</c> lowercase); null on legacy v1.0-1.2
    /// step indexes that predate the streetKey field. Read-only from view:
    /// the visible label remains <see cref="Name"/>.
    /// </summary>
    public string? source_street_key { get; init; }

    public string Name { get; }
    public string? EvTrailing { get; }
    public EvHistoryEntry? EvInline { get; }
    public ActionType? ExecutedAction { get; }
    /// <summary>
    /// Pre-action <c>events</c> bucket carried to <see cref="StreetPanelViewModel.BoardSnapshot"/>
    /// for the drill review Hand panel. Null on legacy / degraded rows; the
    /// trainer (<c>DrillReviewContentViewModel</c>) drops its carry-forward logic and
    /// reads this value directly.
    /// </summary>
    public BoardStreetSnapshot? IncomingBoardSnapshot { get; }
    /// <summary>
    /// Pre-action <c>actionHistory</c> bucket carried to the drill review Hand panel.
    /// Gated at construction by <see cref="DrillEditorLayoutResolver.FocusOffset"/>:
    /// <c>0</c> (focus flop) populates it, every other streetIndex carries
    /// over the prior chain. Null here propagates as null on the trainer.
    /// </summary>
    public ActionHistorySnapshot? ActionHistorySnapshot { get; }
    /// <summary>
    /// Per-row caret target override (caps
    /// <c>panelIndex − circlePanel.index</c>). Null falls through to
    /// <c>DrillDayDetailViewModel._jsonFocusOffset</c>. Critical for
    /// multi-decision hands (<c>150_1000_CaseGame_v1</c>) where turnA at
    /// <c>panelIndex=1</c> needs caret at slot 2 while the same JSON's
    /// flopA/riverA at <c>panelIndex=0</c> keep the slot-1 focus default.
    /// </summary>
    public int? FocusOffsetOverride { get; }

    /// <summary>
    /// True once this street's deferred decision parsing has run, or for eager
    /// strategies that already produced a rating at construction time. Lets the
    /// view stop polling as soon as the last street resolves.
    /// </summary>
    [ObservableProperty] private bool _isFullyLoaded;

    /// <summary>
    /// Observable so the rating edge and badge recolour when deferred parsing replaces the rating
    /// given at construction.
    /// </summary>
    [ObservableProperty] private DecisionRating _rating;

    /// <summary>
    /// Raises a change only when the whole list is replaced. Changes made inside an existing list
    /// reach the view through nothing here.
    /// </summary>
    [ObservableProperty] private IReadOnlyList<DrillDayDecisionRowViewModel> _decisions;
}
