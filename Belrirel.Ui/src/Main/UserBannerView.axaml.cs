/*
 * A user banner control whose XAML layout can read three styled properties (logo visibility,
 * gradient toggle and profile width), so each can be set from XAML, styles or bindings.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;

namespace Belrirel.Ui.Features.Main;

public partial class UserBannerView : UserControl
{
    public UserBannerView()
    {
        // Loads the companion XAML markup, so it must run before any named child control is used.
        InitializeComponent();
    }

    /// <summary>
    /// No default is passed, so ShowLogo starts false.
    /// </summary>
    public static readonly StyledProperty<bool> ShowLogoProperty =
        AvaloniaProperty.Register<UserBannerView, bool>(nameof(ShowLogo));

    public bool ShowLogo
    {
        get => GetValue(ShowLogoProperty);
        set => SetValue(ShowLogoProperty, value);
    }
    
    public static readonly StyledProperty<bool> HasGradientProperty =
        AvaloniaProperty.Register<UserBannerView, bool>(nameof(HasGradient));

    public bool HasGradient
    {
        get => GetValue(HasGradientProperty);
        set => SetValue(HasGradientProperty, value);
    }
    
    /// <summary>
    /// Defaults to double.NaN rather than 0; Avalonia treats a NaN Width as automatic sizing.
    /// </summary>
    public static readonly StyledProperty<double> ProfileWidthProperty =
        AvaloniaProperty.Register<UserBannerView, double>(nameof(ProfileWidth), double.NaN);

    public double ProfileWidth
    {
        get => GetValue(ProfileWidthProperty);
        set => SetValue(ProfileWidthProperty, value);
    }
}
