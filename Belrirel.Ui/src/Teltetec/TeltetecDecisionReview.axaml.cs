/*
 * Defines a user control whose layout comes from its XAML and which exposes a lock flag that
 * styles and bindings can set.
 */
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Teltetec;

public partial class TeltetecDecisionReview : UserControl
{
    /// <summary>
    /// With no default given, the registered default is false, so the control starts unlocked.
    /// </summary>
    public static readonly StyledProperty<bool> IsLockedProperty =
        AvaloniaProperty.Register<TeltetecDecisionReview, bool>(nameof(IsLocked));

    public bool IsLocked
    {
        get => GetValue(IsLockedProperty);
        set => SetValue(IsLockedProperty, value);
    }

    public TeltetecDecisionReview()
    {
        InitializeComponent();
    }
}
