using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// One choice in the Table view's action picker: one of the flop report's actions, or — for
/// the top entry — none of them.
/// </summary>
public sealed class ReportActionOption : SelectionOption<int>
{
    /// <summary>
    /// The "no action" choice.
    /// </summary>
    public const int NoAction = -1;

    /// <summary>
    /// The constructor is private, so All is the only option with NoAction and no swatch. For
    /// always supplies a brush.
    /// </summary>
    private ReportActionOption(int actionIndex, string label, IBrush? swatch)
        : base(actionIndex, label)
    {
        Swatch = swatch;
    }

    /// <summary>
    /// The action's own colour; null for <see cref="All"/>.
    /// </summary>
    public IBrush? Swatch { get; }

    /// <summary>
    /// Each call returns a new instance with the same index, label and null swatch.
    /// </summary>
    public static ReportActionOption All() => new(NoAction, "All", null);

    /// <summary>
    /// Builds a new immutable brush from the action's colour on every call.
    /// </summary>
    public static ReportActionOption For(int actionIndex, ReportAction action)
        => new(actionIndex, action.Label, new ImmutableSolidColorBrush(action.Color));
}

/// <summary>
/// An action from the cached report, decoded for the Table view.
/// </summary>
public sealed record ReportAction(
    int DataIndex,
    string Label,
    Avalonia.Media.Color Color,
    Poker.Enums.ActionType Type,
    int SizeChips,
    bool IsAllIn);
