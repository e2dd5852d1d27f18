using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaTheme;
using Poker;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// The hole-card combinations a report's hand table is laid out by: every hand is
/// what <see cref="All"/> and <see cref="Cards"/> enumerate, in the same order.
/// </summary>
public static class ReportCombos {
    /// <summary>The hands — every two-card combination of the deck.</summary>
    public const int Count = 1326;

    private const string Ranks = "23456789TJQKA";
    private const string Suits = "cdhs";

    public static IReadOnlyList<string> All => _all.Value;

    private static IReadOnlyList<string> Build() {
        // Rank is the card index divided by four in this card library.
        var cards = new string[52];
        for (var card = 0; card < 52; card++)
            cards[card] = $"{Ranks[card / 4]}{Suits[card % 4]}";

        var all = new List<string>(Count);
        // Keeping low below high yields each unordered pair once, high card first: 52×51/2 = 1326
        // = Count. The first entry is "2d2c".
        for (var high = 1; high < 52; high++)
            for (var low = 0; low < high; low++)
                all.Add(cards[high] + cards[low]);
        return all;
    }

    /// <summary>
    /// This is built once, on first read. Lazy's default mode lets only one thread run Build.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<string>> _all = new(Build);

    public static IReadOnlyList<string> Groups => _groups.Value;

    /// <summary>
    /// There is one group per hand, at the same index as in All.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<string>> _groups = new(
        () => All.Select(PokerHelper.GetComboGroupFromCombo).ToList());

    public static IReadOnlyList<(int High, int Low)> Cards => _cards.Value;

    private static IReadOnlyList<(int High, int Low)> BuildCards() {
        var cards = new List<(int, int)>(Count);
        // These are the same loops as Build, so Cards[i] is the index pair of All[i]. Reordering
        // either one misaligns them.
        for (var high = 1; high < 52; high++)
            for (var low = 0; low < high; low++)
                cards.Add((high, low));
        return cards;
    }

    private static readonly Lazy<IReadOnlyList<(int, int)>> _cards = new(BuildCards);
}

/// <summary>
/// What cell hover shows: one action of the hovered hand.
/// </summary>
public sealed record ReportHandCardAction(string Label, Color Color,
    double Frequency, double? EvChips, int ChipsPerBigBlind) {
    /// <summary>The action's colour as a brush.</summary>
    public IBrush Swatch { get; } = new ImmutableSolidColorBrush(Color);

    /// <summary>A single strategy segment for the action's frequency.</summary>
    public IReadOnlyList<ReportStrategySegment> Segments { get; } =
        [new ReportStrategySegment(Frequency, Color, "")];

    /// <summary>The frequency display's format: a share as a percentage.</summary>
    public string FrequencyDisplay => ReportFormat.Percent(Frequency);

    /// <summary>The EV display's format: big blinds.</summary>
    public string EvDisplay => EvChips is not null
        ? ReportFormat.BigBlinds(EvChips, ChipsPerBigBlind) + "bb"
        : "–";
}
