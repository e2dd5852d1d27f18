/*
 * Four fixed lists of option labels for the sim picker, each a static readonly array that every
 * caller shares as a single instance.
 */
namespace Belrirel.Ui.Features.SimPicker;

/// <summary>
/// Placeholder option values, in their display order.
/// </summary>
internal static class PlaceholderPackData
{
    /// <summary>
    /// Sizes stay display text with an "x" suffix; nothing here parses them as numbers.
    /// </summary>
    public static readonly string[] RfiSizes =
    [
        "2x",
        "2.5x",
        "3x"
    ];

    public static readonly string[] Flats =
    [
        "Allowed",
        "None"
    ];

    /// <summary>
    /// Holds the same two labels as Flats, but as its own separate array.
    /// </summary>
    public static readonly string[] BvbLimps =
    [
        "Allowed",
        "None"
    ];

    public static readonly string[] Rooms =
    [
        "CoinPoker",
        "ClubWPT Gold",
        "Winamax"
    ];
}
