/*
 * Builds a set of solid color brushes, one per color resource name listed below, by looking up
 * each name among the theme's resources. Each brush takes the resolved Color, so the returned
 * dictionary maps the same names to brushes.
 */
using System.Collections.Generic;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
    /// <summary>
    /// Each key serves both as the resource looked up and as the key of the resulting brush.
    /// </summary>
    private static readonly string[] BrushColorKeys =
    {
        "OnErrorColor",
        "ErrorContainerColor",
        "OnErrorContainerColor",
        "SurfaceDimColor",
        "SurfaceColor",
        "SurfaceBrightColor",
        "SurfaceContainerLowestColor",
        "SurfaceContainerLowColor",
        "SurfaceContainerColor",
        "SurfaceContainerHighColor",
        "SurfaceContainerHighestColor",
        "OnSurfaceColor",
        "OnSurfaceVariantColor",
        "OutlineColor",
        "OutlineVariantColor",
        "ShadowColor",
        "ScrimColor",
        "InverseSurfaceColor",
        "InverseOnSurfaceColor",
        "InversePrimaryColor",
        "AccentColor",
        "OnAccentColor",
        "AccentContainerColor",
        "OnAccentContainerColor",
        "WarningColor",
        "OnWarningColor",
        "WarningContainerColor",
        "SuccessColor",
        "OnSuccessColor",
        "SuccessContainerColor",
        "OnSuccessContainerColor",
    };

    private Dictionary<string, SolidColorBrush> CreateColorBrushes()
    {
        var brushes = new Dictionary<string, SolidColorBrush>();
        foreach (var colorKey in BrushColorKeys)
        {
            // Indexer assignment means a repeated key would replace the earlier brush instead of
            // throwing.
            brushes[colorKey] = CreateColorBrush(colorKey);
        }
        return brushes;
    }

    private SolidColorBrush CreateColorBrush(string colorKey)
    {
        var brush = new SolidColorBrush();
        // When the lookup fails or yields something other than a Color, the brush's Color is left
        // unset.
        if (TryGetResource(colorKey, null, out var value) && value is Color color)
        {
            brush.Color = color;
        }
        return brush;
    }
}
