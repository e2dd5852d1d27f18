/*
 * Resource dictionary that stores a repeating two-stop linear gradient brush under WinnersCup's
 * GradientStopsBrush key.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls
{
    public class WinnersCupResources : ResourceDictionary
    {
        public WinnersCupResources()
        {
            
            // The gradient runs from the top-left corner to the right edge, 0.866 of the height
            // down. With Repeat, the two stops cycle again past the end point instead of holding
            // the last color.
            Add(WinnersCup.ResourceKeys.GradientStopsBrush, 
                new LinearGradientBrush
                {
                    StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                    EndPoint = new RelativePoint(x: 1, y: 0.866, RelativeUnit.Relative),
                    SpreadMethod = GradientSpreadMethod.Repeat,
                    GradientStops =
                    {
                        new GradientStop(Color.Parse("#a8602f"), 0),
                        new GradientStop(Color.Parse("#c6a983"), 1),
                    }
                });
        }
    }
}
