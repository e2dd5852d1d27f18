using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Svg.Skia;
using Avalonia.VisualTree;

namespace Belrirel.AvaloniaControls.Tests;

public class PlayerChipsTests
{
    [AvaloniaFact]
    public void Chips_without_a_colour_yet_draw_the_plain_chip_and_take_the_seats_colour_when_set()
    {
        var chips = new PlayerChips { ChipsAmount = 2.5f };
        var window = new Window { Content = chips };
        window.Show();
        var image = chips.GetVisualDescendants().OfType<Image>().Single(i => i.Name == "ChipImage");

        // Before ChipCss is set, the image source carries no CSS, so the chip keeps the SVG's own
        // fills.
        Assert.True(string.IsNullOrEmpty(Assert.IsType<SvgImage>(image.Source).Css));

        chips.ChipCss = ".cls-4, .cls-5 { fill: #B22222; }";

        // The Image found before the change must pick up the new CSS without being looked up
        // again.
        Assert.Equal(".cls-4, .cls-5 { fill: #B22222; }", Assert.IsType<SvgImage>(image.Source).Css);
    }
}
