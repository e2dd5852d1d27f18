using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Poker;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The range-selector behavior: a free-text filter or 13 rank chips pick one
/// shared <see cref="RankRange"/>. Click a chip to set a single rank, a second
/// chip extends to a span, a further chip moves the span's nearer end; higher+
/// widens the span to the top rank or narrows it back.
/// </summary>
public partial class RankRangeModel : ObservableObject
{
    public RankRangeModel()
    {
        // Chips are listed from the top rank down, but each keeps its deuce-up RankIndex.
        Ranks = new ReadOnlyCollection<RankChipOption>(
            Enumerable.Range(0, PokerHelper.RANKS.Count)
                .Reverse()
                .Select(index => new RankChipOption(index, PokerHelper.RANKS[index]))
                .ToList());
    }

    public IReadOnlyList<RankChipOption> Ranks { get; }

    /// <summary>So the owning field commits a chip click the same way it commits typing.</summary>
    public event Action<string>? FilterChanged;

    public RankRange? Range { get; private set; }

    /// <summary>The text committed to the filter; blank means no range.</summary>
    public string FilterString => Range?.ToFilterString() ?? string.Empty;

    public string DisplayText => RankRange.Describe(Range);

    public bool IsAny => Range == null;

    /// <summary>Higher+ around a span? Off reads as a single rank. A one-rank range never is.</summary>
    public bool IsHigherAnchored
    {
        get
        {
            // A single rank is never anchored, even when it is the top rank.
            if (Range is not { IsSingleRank: false } r)
            {
                return false;
            }

            return r.High == RankRange.HighestIndex;
        }
    }

    /// <summary>
    /// Shows a filter string as a range on the strip, leaving the filter text
    /// alone. False for unparseable text, shown as Any.
    /// </summary>
    public bool SetFilter(string? filter)
    {
        bool parsed = RankRange.TryParse(filter, out RankRange? range);
        // notify is false, so showing typed text does not echo back through FilterChanged;
        // unparseable text leaves range null and clears the strip.
        SetRange(range, notify: false);
        return parsed;
    }

    /// <summary>
    /// The next range after clicking a rank - internal so the ladder is testable
    /// apart from the view: from Any the rank is a single; a single grows to a
    /// span over whichever way the rank lies; a span's end narrows to the other
    /// end, its middle moves the nearer end; clicking the single clears.
    /// </summary>
    internal static RankRange? NextRange(RankRange? current, int index)
    {
        if (current is not { } range)
        {
            return RankRange.Create(index, index);
        }

        if (index == range.Low)
        {
            // Clicking a span's low end leaves its high end as a single rank; clicking the single
            // itself clears to Any.
            return range.IsSingleRank ? null : RankRange.Create(range.High, range.High);
        }

        if (index == range.High)
        {
            return RankRange.Create(range.Low, range.Low);
        }

        if (range.IsSingleRank)
        {
            return RankRange.Create(range.Low, index);
        }

        // A tie moves the high end: span 2..6 with a click on 4 becomes 2..4.
        return index - range.Low >= range.High - index
            ? RankRange.Create(range.Low, index)
            : RankRange.Create(index, range.High);
    }

    [RelayCommand]
    private void ToggleRank(RankChipOption? option)
    {
        if (option == null || !option.IsSelectable)
        {
            return;
        }

        SetRange(NextRange(Range, option.RankIndex), notify: true);
    }

    /// <summary>
    /// Toggles higher+ around a span; a single rank settles the same way and
    /// narrowing back lands on the range's low.
    /// </summary>
    private bool CanIncludeHigher() => Range is not null;

    [RelayCommand(CanExecute = nameof(CanIncludeHigher))]
    private void IncludeHigher()
    {
        if (Range is not { } range)
        {
            return;
        }

        // Narrowing lands on Low as a single rank. For a single top rank the widened range equals
        // the current one, so SetRange returns early.
        SetRange(IsHigherAnchored
            ? RankRange.Create(range.Low, range.Low)
            : RankRange.Create(range.Low, RankRange.HighestIndex), notify: true);
    }

    [RelayCommand]
    private void Clear()
    {
        SetRange(null, notify: true);
    }

    /// <summary>Pushes a range into Range, the chip lights, DisplayText and FilterString.</summary>
    private void SetRange(RankRange? range, bool notify)
    {
        // An unchanged range raises no property change and no FilterChanged.
        if (Range == range)
        {
            return;
        }

        Range = range;
        // Chips are updated before the property notifications, so handlers see chips that match
        // Range.
        ApplyToChips();
        OnPropertyChanged(nameof(Range));
        OnPropertyChanged(nameof(FilterString));
        OnPropertyChanged(nameof(DisplayText));
        OnPropertyChanged(nameof(IsAny));
        OnPropertyChanged(nameof(IsHigherAnchored));
        // The command's availability is re-queried every time Range changes.
        IncludeHigherCommand.NotifyCanExecuteChanged();
        if (notify)
        {
            FilterChanged?.Invoke(FilterString);
        }
    }

    private void ApplyToChips()
    {
        foreach (RankChipOption option in Ranks)
        {
            // Both ends light as selected and the chips between them as in range; with Any every
            // chip is off.
            bool anchor = Range is { } r && (option.RankIndex == r.Low || option.RankIndex == r.High);
            option.IsSelected = anchor;
            option.IsInRange = !anchor && Range is { } range && range.Contains(option.RankIndex);
        }
    }
}
