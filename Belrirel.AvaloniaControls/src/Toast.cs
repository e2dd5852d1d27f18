using System.Windows.Input;
using Avalonia.Controls.Primitives;
using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// One notification shown by a <see cref="Toaster"/>. The toaster moves it with
/// <see cref="OffsetY"/> (drawn as a vertical translation) and fades it with
/// <see cref="StackOpacity"/>; its look comes from the control theme.
/// </summary>
public class Toast : TemplatedControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<Toast, string?>(nameof(Title));

    public static readonly StyledProperty<string> MessageProperty =
        AvaloniaProperty.Register<Toast, string>(nameof(Message), "");

    public static readonly StyledProperty<bool> PinnedProperty =
        AvaloniaProperty.Register<Toast, bool>(nameof(Pinned));

    public static readonly StyledProperty<bool> CanDismissProperty =
        AvaloniaProperty.Register<Toast, bool>(nameof(CanDismiss), true);

    public static readonly StyledProperty<NotificationLevel> LevelProperty =
        AvaloniaProperty.Register<Toast, NotificationLevel>(nameof(Level));

    public static readonly StyledProperty<string?> ActionTextProperty =
        AvaloniaProperty.Register<Toast, string?>(nameof(ActionText));

    public static readonly StyledProperty<bool> HasActionProperty =
        AvaloniaProperty.Register<Toast, bool>(nameof(HasAction));

    public static readonly StyledProperty<ICommand?> ActionCommandProperty =
        AvaloniaProperty.Register<Toast, ICommand?>(nameof(ActionCommand));

    public static readonly StyledProperty<ICommand?> DismissCommandProperty =
        AvaloniaProperty.Register<Toast, ICommand?>(nameof(DismissCommand));

    public static readonly StyledProperty<TimeSpan?> DisplayDurationProperty =
        AvaloniaProperty.Register<Toast, TimeSpan?>(nameof(DisplayDuration));

    public static readonly StyledProperty<string?> IconPathProperty =
        AvaloniaProperty.Register<Toast, string?>(nameof(IconPath));

    public static readonly StyledProperty<double> OffsetYProperty =
        AvaloniaProperty.Register<Toast, double>(nameof(OffsetY));

    public static readonly StyledProperty<double> StackOpacityProperty =
        AvaloniaProperty.Register<Toast, double>(nameof(StackOpacity), 1d);

    static Toast()
    {
        OffsetYProperty.Changed.AddClassHandler<Toast>((toast, e) =>
            toast.RenderTransform = new TranslateTransform(0, (double)e.NewValue!));
        LevelProperty.Changed.AddClassHandler<Toast>((toast, _) => toast.ApplyLevel());
    }

    public Toast() => ApplyLevel();

    /// <summary>
    /// The theme colours a toast by the class named after its level ("neutral" … "brand-event"),
    /// and the icon follows the level.
    /// </summary>
    private void ApplyLevel()
    {
        foreach (var level in Enum.GetValues<NotificationLevel>())
            Classes.Set(level == NotificationLevel.BrandEvent ? "brand-event" : level.ToString().ToLowerInvariant(), level == Level);

        IconPath = "avares://Belrirel.AvaloniaTheme/Assets/Icons/" + Level switch
        {
            NotificationLevel.Success => "check-circle.svg",
            NotificationLevel.Warning => "warning.svg",
            NotificationLevel.Danger => "alert-warning-circle.svg",
            _ => "info.svg",
        };
    }

    public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

    public string Message { get => GetValue(MessageProperty); set => SetValue(MessageProperty, value); }

    public bool Pinned { get => GetValue(PinnedProperty); set => SetValue(PinnedProperty, value); }

    public bool CanDismiss { get => GetValue(CanDismissProperty); set => SetValue(CanDismissProperty, value); }

    public NotificationLevel Level { get => GetValue(LevelProperty); set => SetValue(LevelProperty, value); }

    public string? ActionText { get => GetValue(ActionTextProperty); set => SetValue(ActionTextProperty, value); }

    public bool HasAction { get => GetValue(HasActionProperty); set => SetValue(HasActionProperty, value); }

    public ICommand? ActionCommand { get => GetValue(ActionCommandProperty); set => SetValue(ActionCommandProperty, value); }

    public ICommand? DismissCommand { get => GetValue(DismissCommandProperty); set => SetValue(DismissCommandProperty, value); }

    /// <summary>How long the toast stays before it dismisses itself; null or zero uses the toaster's delay.</summary>
    public TimeSpan? DisplayDuration { get => GetValue(DisplayDurationProperty); set => SetValue(DisplayDurationProperty, value); }

    public string? IconPath { get => GetValue(IconPathProperty); set => SetValue(IconPathProperty, value); }

    public double OffsetY { get => GetValue(OffsetYProperty); set => SetValue(OffsetYProperty, value); }

    public double StackOpacity { get => GetValue(StackOpacityProperty); set => SetValue(StackOpacityProperty, value); }
}
