/*
 * Registers the theme's brushes as deferred resources, so no brush is built until its key is first
 * requested. Each system color brush is filled from a named color resource found at that moment,
 * first in these styles and then in the running application, under the application's current theme
 * variant. The gradient and pressed-state brushes come from static factories with fixed packed
 * colors and do not depend on other resources.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    /// <summary>
    /// Each call pairs a brush key with the color key it reads, grouped into surface levels,
    /// on-surface and outline roles, then the accent, warning and success sets.
    /// </summary>
    private void AddSystemColorResources()
    {
        AddColorBrush("MdsSysColorSurfaceContainerLowest", "SurfaceContainerLowestColor");
        AddColorBrush("MdsSysColorSurfaceContainerLow", "SurfaceContainerLowColor");
        AddColorBrush("MdsSysColorSurfaceContainer", "SurfaceContainerColor");
        AddColorBrush("MdsSysColorSurfaceContainerHigh", "SurfaceContainerHighColor");
        AddColorBrush("MdsSysColorSurfaceContainerHighest", "SurfaceContainerHighestColor");

        AddColorBrush("MdsSysColorOnSurface", "OnSurfaceColor");
        AddColorBrush("MdsSysColorOnSurfaceVariant", "OnSurfaceVariantColor");
        AddColorBrush("MdsSysColorOutline", "OutlineColor");
        AddColorBrush("MdsSysColorOutlineVariant", "OutlineVariantColor");
        AddColorBrush("MdsSysColorShadow", "ShadowColor");
        AddColorBrush("MdsSysColorScrim", "ScrimColor");
        AddColorBrush("MdsSysColorInverseSurface", "InverseSurfaceColor");
        AddColorBrush("MdsSysColorInverseOnSurface", "InverseOnSurfaceColor");
        AddColorBrush("MdsSysColorInversePrimary", "InversePrimaryColor");

        AddColorBrush("MdsSysColorAccent", "AccentColor");
        AddColorBrush("MdsSysColorOnAccent", "OnAccentColor");
        AddColorBrush("MdsSysColorAccentContainer", "AccentContainerColor");
        AddColorBrush("MdsSysColorOnAccentContainer", "OnAccentContainerColor");

        // The warning set has no on-container entry, unlike accent and success, so three warning
        // brushes are registered.
        AddColorBrush("MdsSysColorWarning", "WarningColor");
        AddColorBrush("MdsSysColorOnWarning", "OnWarningColor");
        AddColorBrush("MdsSysColorWarningContainer", "WarningContainerColor");

        AddColorBrush("MdsSysColorSuccess", "SuccessColor");
        AddColorBrush("MdsSysColorOnSuccess", "OnSuccessColor");
        AddColorBrush("MdsSysColorSuccessContainer", "SuccessContainerColor");
        AddColorBrush("MdsSysColorOnSuccessContainer", "OnSuccessContainerColor");

        // These five keys skip color lookup and call the fixed-color factories below, so they do
        // not follow the theme's color resources.
        Resources.AddDeferred("GradientHeaderBackground", _ => CreateGradientHeaderBackground());
        Resources.AddDeferred("GradientPrimaryButtonBackground", _ => CreateGradientPrimaryButtonBackground());
        Resources.AddDeferred("GradientPrimaryButtonBackgroundPointerOver", _ => CreateGradientPrimaryButtonBackgroundPointerOver());
        Resources.AddDeferred("GradientPrimaryButtonBackgroundPressed", _ => CreateGradientPrimaryButtonBackgroundPressed());
        Resources.AddDeferred("GradientPrimaryButtonForegroundPressed", _ => CreateGradientPrimaryButtonForegroundPressed());
    }

    private void AddColorBrush(string key, string colorKey)
    {
        // Adding a factory rather than a finished brush means the color is resolved when the brush
        // is first needed, not when the theme is constructed.
        Resources.AddDeferred(key, _ =>
        {
            SolidColorBrush brush = new SolidColorBrush();
            // If colorKey is missing or holds something other than a Color, the brush is still
            // returned, left at its default color, rather than failing.
            if (FindColorResource(colorKey) is Color color)
            {
                brush.Color = color;
            }
            return brush;
        });
    }

    /// <summary>
    /// Returns the raw resource value for key, or null when neither lookup finds it; the caller
    /// checks the type.
    /// </summary>
    private object? FindColorResource(string key)
    {
        Application? app = Application.Current;
        // With no current application, theme is null, and the local lookup runs with no specific
        // variant; the application lookup is then skipped.
        ThemeVariant? theme = app?.ActualThemeVariant;
        if (TryGetResource(key, theme, out object? value))
        {
            return value;
        }
        // Application resources are only the fallback, so a color defined in these styles wins
        // over one with the same key at application level.
        if (app != null && app.TryGetResource(key, theme, out value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Five stops are spread unevenly from 0 to 1; no start or end point is set, so the brush keeps
    /// LinearGradientBrush's default direction.
    /// </summary>
    private static LinearGradientBrush CreateGradientHeaderBackground()
    {
        LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
        // brush refers to the same object, so stops added through it end up on the returned brush.
        LinearGradientBrush brush = linearGradientBrush;
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 0.0,
            Color = Color.FromUInt32(4287505578u)
        });
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 0.18,
            Color = Color.FromUInt32(4287898789u)
        });
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 0.42,
            Color = Color.FromUInt32(4289077912u)
        });
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 0.69,
            Color = Color.FromUInt32(4290912641u)
        });
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 1.0,
            Color = Color.FromUInt32(4293467747u)
        });
        return linearGradientBrush;
    }

    private static LinearGradientBrush CreateGradientPrimaryButtonBackground()
    {
        // Start (0.5, 0) and end (0.5, 1) in relative units run the gradient from the top center
        // to the bottom center of whatever it fills.
        LinearGradientBrush linearGradientBrush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0.5, 0.0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(0.5, 1.0, RelativeUnit.Relative)
        };
        LinearGradientBrush brush = linearGradientBrush;
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 0.0,
            Color = Color.FromUInt32(4280229663u)
        });
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 1.0,
            Color = Color.FromUInt32(4279045132u)
        });
        return linearGradientBrush;
    }

    /// <summary>
    /// Same vertical two-stop layout as the normal background, with different colors for the
    /// pointer-over state.
    /// </summary>
    private static LinearGradientBrush CreateGradientPrimaryButtonBackgroundPointerOver()
    {
        LinearGradientBrush linearGradientBrush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0.5, 0.0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(0.5, 1.0, RelativeUnit.Relative)
        };
        LinearGradientBrush brush = linearGradientBrush;
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 0.0,
            Color = Color.FromUInt32(4285689484u)
        });
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 1.0,
            Color = Color.FromUInt32(4281742402u)
        });
        return linearGradientBrush;
    }

    /// <summary>
    /// Despite its key, this is a single solid color with no stops, and each call creates a new
    /// instance.
    /// </summary>
    private static SolidColorBrush CreateGradientPrimaryButtonBackgroundPressed() =>
        new SolidColorBrush
        {
            Color = Color.FromUInt32(4286940292u)
        };

    /// <summary>
    /// The first stop reuses the pressed background's packed value; like the header, the brush
    /// keeps the default direction.
    /// </summary>
    private static LinearGradientBrush CreateGradientPrimaryButtonForegroundPressed()
    {
        LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
        LinearGradientBrush brush = linearGradientBrush;
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 0.0,
            Color = Color.FromUInt32(4286940292u)
        });
        brush.GradientStops.Add(new GradientStop
        {
            Offset = 1.0,
            Color = Color.FromUInt32(4282071867u)
        });
        return linearGradientBrush;
    }

    /// <summary>
    /// Builds a new solid brush with one fixed packed color on every call.
    /// </summary>
    private static SolidColorBrush CreateDarkNeutralBrush() =>
        new SolidColorBrush
        {
            Color = Color.FromUInt32(4282926919u)
        };
}
