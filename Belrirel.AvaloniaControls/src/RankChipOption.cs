using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// A single settable chip on the 13-rank strip. IsSelected holds at the two
/// ends of a range; IsInRange lights the chips between them.
/// </summary>
public sealed partial class RankChipOption : SelectionOption<string>
{
    /// <summary>
    /// RankRangeModel never sets this true on a chip whose IsSelected is true.
    /// </summary>
    [ObservableProperty]
    private bool _isInRange;

    public RankChipOption(int rankIndex, string rank)
        : base(rank)
    {
        // Index counted from the deuce, whatever order the strip shows chips in.
        RankIndex = rankIndex;
    }

    public int RankIndex { get; }
}
