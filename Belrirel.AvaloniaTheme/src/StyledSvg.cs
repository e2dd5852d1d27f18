using System;
using System.Globalization;
using Avalonia;
using Avalonia.Media;
using Avalonia.Svg.Skia;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// SVG control whose look comes from CSS built out of its own properties; each subclass names the
/// properties that rebuild the CSS and writes the CSS itself.
/// </summary>
public abstract class StyledSvg : Avalonia.Svg.Skia.Svg
{
    protected StyledSvg(Uri baseUri) : base(baseUri)
    {
    }

    protected StyledSvg(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    protected static void AffectsCss<T>(params AvaloniaProperty[] properties) where T : StyledSvg
    {
        foreach (var property in properties)
        {
            property.Changed.AddClassHandler<T>((svg, _) => svg.UpdateCss());
        }
    }

    protected abstract string BuildCss();

    protected static string ToColorCss(Color color) =>
        string.Create(CultureInfo.InvariantCulture, $"rgba({color.R}, {color.G}, {color.B}, {color.A / 255d:0.###})");

    protected override void OnInitialized()
    {
        base.OnInitialized();
        UpdateCss();
    }

    private void UpdateCss() => SetCss(this, BuildCss());
}

/// <summary>
/// Plain SVG icon loaded from IconPath.
/// </summary>
public class SvgIcon : Avalonia.Svg.Skia.Svg
{
    public static readonly StyledProperty<string?> IconPathProperty =
        AvaloniaProperty.Register<SvgIcon, string?>(nameof(IconPath));

    static SvgIcon()
    {
        IconPathProperty.Changed.AddClassHandler<SvgIcon>((icon, e) => icon.Path = (string?)e.NewValue);
    }

    public SvgIcon(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    public string? IconPath
    {
        get => GetValue(IconPathProperty);
        set => SetValue(IconPathProperty, value);
    }
}
