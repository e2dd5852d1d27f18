/*
 * A pot chip at X,Y, drawn from SvgCache by its ChipCss.
 */
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaControls;

public sealed record PotChip(double X, double Y, string ChipCss)
{
    public SvgImage Image => SvgCache.PokerChip(ChipCss);
}
