/*
 * Holds the observable display state of one parent node in the navigation tree: its action,
 * player, street and bet sizing. The flags and the geometric bet size raise change notifications
 * for bindings. The action label is built on demand from the init-only values.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Shared.UserConfiguration.Options;
using BetSizeDisplayMode = Belrirel.Core.Shared.BetSizeDisplayMode;
using Poker.Enums;

namespace Belrirel.AvaloniaControls;

[DebuggerDisplay("{PlayerPosition} {Street} {ActionType} {ChipAmount}")]
public partial class ParentNodeDisplay : ObservableObject
{
    [ObservableProperty]
    private bool _isActiveParentNode;

    [ObservableProperty]
    private bool _isUpdating;

    [ObservableProperty]
    private bool _isTeltetecDecisionPoint;

    [ObservableProperty]
    private bool _isTeltetecDecisionToggleVisible;

    /// <summary>
    /// Changing the size also notifies IsGeometricBetSizeVisible, which is derived from it.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(IsGeometricBetSizeVisible))]
    [ObservableProperty]
    private double? _geometricBetSize;

    public required string NodeId { get; init; }

    public string? SeatName { get; init; }

    /// <summary>
    /// A seat name wins over the position, and the result is null when neither is set.
    /// </summary>
    public string? PlayerName => SeatName ?? PlayerPosition?.ToString();

    /// <summary>
    /// Text is computed from ToString and raises no change notification, so it reflects only the
    /// values known at creation.
    /// </summary>
    public string Text => ToString();

    public required string ParentNodeId { get; init; }

    public Street Street { get; init; }

    public ObservableCollection<ChildNodeDisplay> Children { get; set; } = [];

    public BetSizeDisplayMode BetSizeDisplayMode { get; init; }

    public AbsolutePosition? PlayerPosition { get; init; }

    public ActionType? ActionType { get; init; }

    public float? ChipAmount { get; init; }

    public float? PreflopBbInChips { get; set; }

    public float? BbInChips { get; init; }

    public float? PercentOfPot { get; init; }

    public bool IsEndNode { get; init; }

    public bool IsAllIn { get; init; }

    public bool IsGeometricBetSizeVisible => GeometricBetSize.HasValue;

    /// <summary>
    /// A missing amount, big blind or pot percentage is passed as 0, and a node with no action type
    /// formats as an empty string.
    /// </summary>
    public override string ToString() =>
        ActionType is { } action
            ? TextFormatters.FormatAction(action,
                IsAllIn,
                ChipAmount ?? 0,
                BbInChips ?? 0,
                PercentOfPot ?? 0,
                Street,
                BetSizeDisplayMode
            )
            : "";
}
