using System.Globalization;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Brushes and shapes of the vector card art, on the 80x112 design grid the renderers scale.
/// Rank and suit shapes are built from text glyphs; the back's maze and logo art is not shipped,
/// so they are empty shapes.
/// </summary>
internal static class CardArtGeometry
{
    private static readonly Dictionary<string, Geometry?> _ranks = new();
    private static readonly Dictionary<PokerCardSuit, Geometry> _suits = new();
    private static readonly Dictionary<PokerCardSuit, Geometry> _miniSuits = new();

    public static IBrush FaceBackground { get; } = new ImmutableSolidColorBrush(Colors.White);

    public static IBrush FaceBorder { get; } = new ImmutableSolidColorBrush(Color.Parse("#D9D9D9"));

    public static IBrush BackShellBackground { get; } = new ImmutableSolidColorBrush(Colors.White);

    public static IBrush BackShellBorder { get; } = new ImmutableSolidColorBrush(Color.Parse("#D9D9D9"));

    public static IBrush BackPanel { get; } = new ImmutableSolidColorBrush(Color.Parse("#893C95"));

    public static IBrush BackMazeBrush { get; } = new ImmutableSolidColorBrush(Color.FromArgb(0x40, 0xFF, 0xFF, 0xFF));

    public static Geometry BackMaze { get; } = new StreamGeometry();

    public static Geometry BackLogo { get; } = new StreamGeometry();

    /// <summary>The rank glyph in the top-left corner; false for an empty rank.</summary>
    public static bool TryGetRank(string rank, out Geometry geometry)
    {
        if (!_ranks.TryGetValue(rank, out var cached))
        {
            var text = rank == "T" ? "10" : rank;
            cached = string.IsNullOrWhiteSpace(text) ? null : Glyph(text, 30, FontWeight.Bold, new Point(8, 4));
            _ranks[rank] = cached;
        }

        geometry = cached!;
        return cached is not null;
    }

    /// <summary>The small suit under the rank.</summary>
    public static Geometry MiniSuit(PokerCardSuit suit) =>
        GetOrAdd(_miniSuits, suit, () => Glyph(SuitSymbol(suit), 20, FontWeight.Normal, new Point(9, 38)));

    /// <summary>The large suit in the lower right of the face.</summary>
    public static Geometry Suit(PokerCardSuit suit) =>
        GetOrAdd(_suits, suit, () => Glyph(SuitSymbol(suit), 52, FontWeight.Normal, new Point(30, 48)));

    private static string SuitSymbol(PokerCardSuit suit) => suit switch
    {
        PokerCardSuit.Club => "\u2663",
        PokerCardSuit.Diamond => "\u2666",
        PokerCardSuit.Heart => "\u2665",
        _ => "\u2660"
    };

    private static Geometry GetOrAdd(Dictionary<PokerCardSuit, Geometry> cache, PokerCardSuit suit, Func<Geometry> create)
    {
        if (!cache.TryGetValue(suit, out var geometry))
        {
            geometry = create();
            cache[suit] = geometry;
        }

        return geometry;
    }

    private static Geometry Glyph(string text, double size, FontWeight weight, Point origin) =>
        new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily.Default, FontStyle.Normal, weight), size, Brushes.Black)
            .BuildGeometry(origin) ?? new StreamGeometry();
}

/// <summary>Per-rank layout tweaks of the vector card art.</summary>
internal static class CardArtPaths
{
    /// <summary>How far the mini suit moves right under a wide rank; ranks not listed stay put.</summary>
    public static IReadOnlyDictionary<string, double> MiniSuitOffsetX { get; } = new Dictionary<string, double>();
}
