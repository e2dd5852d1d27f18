using System;
using System.Collections.Concurrent;
using Avalonia.Svg.Skia;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// SVG images that many controls draw, loaded once from the theme's assets.
/// </summary>
public static class SvgCache
{
    private const string Icons = "avares://Belrirel.AvaloniaTheme/Assets/Icons/";

    private static readonly ConcurrentDictionary<string, SvgImage> PokerChips = new();

    public static SvgImage ProChip { get; } = Load("pro-chip.svg");
    public static SvgImage MaxChip { get; } = Load("max-chip.svg");
    public static SvgImage TeltetecIcon { get; } = Load("teltetec-icon.svg");
    public static SvgImage TeltetecIconHighlight { get; } = Load("teltetec-icon-highlight.svg");
    public static SvgImage TeltetecChipBrilliant { get; } = Load("teltetec-chip-brilliant.svg");
    public static SvgImage TeltetecChipBest { get; } = Load("teltetec-chip-best.svg");
    public static SvgImage TeltetecChipGood { get; } = Load("teltetec-chip-good.svg");
    public static SvgImage TeltetecChipInaccuracy { get; } = Load("teltetec-chip-inaccuracy.svg");
    public static SvgImage TeltetecChipMistake { get; } = Load("teltetec-chip-mistake.svg");
    public static SvgImage TeltetecChipBlunder { get; } = Load("teltetec-chip-blunder.svg");
    public static SvgImage TeltetecChipEmpty { get; } = Load("teltetec-chip-empty.svg");
    public static SvgImage TeltetecChipCheck { get; } = Load("teltetec-chip-check.svg");
    public static SvgImage TeltetecChipWarning { get; } = Load("teltetec-chip-warning.svg");
    public static SvgImage TeltetecChipX { get; } = Load("teltetec-chip-x.svg");

    /// <summary>
    /// The poker chip drawn in the colours the given CSS sets; one image per distinct CSS. No CSS
    /// (a seat whose chips have no colour yet) draws the chip in its own colours.
    /// </summary>
    public static SvgImage PokerChip(string? css) =>
        PokerChips.GetOrAdd(css ?? "", key => new SvgImage { Source = SvgSource.Load(Icons + "poker-chip.svg", null), Css = key });

    private static SvgImage Load(string file) => new() { Source = SvgSource.Load(Icons + file, null) };
}
