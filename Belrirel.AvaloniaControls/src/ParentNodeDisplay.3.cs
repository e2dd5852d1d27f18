/*
 * An observable view model for one parent node in the navigation strip. Most of its data is fixed
 * at creation. The active, updating and geometric-size state changes at runtime through
 * toolkit-generated properties. ToString builds the label that Text exposes.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Shared;
using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

namespace Belrirel.AvaloniaControls;

[DebuggerDisplay("{PlayerPosition} {Street} {ActionType} {ChipAmount}")]
public partial class ParentNodeDisplay : ObservableObject
{
    public required string NodeId { get; init; }
    /// <summary>
    /// Text is recomputed on each read but raises no change notification of its own.
    /// </summary>
    public string Text => ToString();
    public required string ParentNodeId { get; init; }
    public Street Street { get; init; }
    public BetSizeDisplayMode BetSizeDisplayMode { get; init; }
    public ObservableCollection<ChildNodeDisplay> Children { get; set; } = [];
    public AbsolutePosition? PlayerPosition { get; init; }
    public ActionType? ActionType { get; init; }
    public float? ChipAmount { get; init; }
    public float? PreflopBbInChips { get; set; }
    public float? BbInChips { get; init; }
    public float? PercentOfPot { get; init; }
    public bool IsEndNode { get; init; }
    [ObservableProperty] private bool _isActiveParentNode;
    [ObservableProperty] private bool _isUpdating;
    /// <summary>
    /// Setting GeometricBetSize also notifies IsGeometricBetSizeVisible, so the visibility binding
    /// refreshes with it.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsGeometricBetSizeVisible))] private double? _geometricBetSize;
    public bool IsGeometricBetSizeVisible => GeometricBetSize != null;

    public override string ToString()
    {
        // Actions at or below Call in the enum show only their name. A null ActionType makes this
        // lifted comparison false, so it falls through. Postflop nodes outside chip mode show the
        // pot percentage: "P0" scales by 100 with no decimals, so 0.75 appears as 75 percent.
        if (ActionType <= Poker.Enums.ActionType.Call)
        {
            return $"{ActionType}";
        }

        return Street > Street.Preflop && BetSizeDisplayMode != BetSizeDisplayMode.Chips
            ? $"{ActionType} {PercentOfPot:P0}"
            : $"{ActionType} {ChipAmount}";
    }
}
