/*
 * Shows a pause overlay that fades in or out, with a sound, when IsOverlayVisible changes, and
 * forwards its two button clicks to bindable commands. Setting IsOverlayVisible goes through
 * SetAndRaise, which triggers OnPropertyChanged; that plays the Pause or Resume sound and awaits
 * the matching fade of the background and button panel. The sound player is looked up when the
 * control is attached to the visual tree, so visibility changes must come after attachment.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.AvaloniaControls.Utilities;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Belrirel.AvaloniaControls;

public partial class PausedOverlay : UserControl
{
    public static readonly StyledProperty<ICommand?> SitBackInCommandProperty =
    AvaloniaProperty.Register<PokerTable, ICommand?>(nameof(SitBackInCommand));

    public static readonly StyledProperty<ICommand?> EndSessionCommandProperty =
        AvaloniaProperty.Register<PokerTable, ICommand?>(nameof(EndSessionCommand));

    /// <summary>
    /// Backed by the _isOverlayVisible field. SetAndRaise notifies only when the value actually
    /// changes, so setting the same value again replays neither sound nor animation.
    /// </summary>
    public static readonly DirectProperty<PausedOverlay, bool> IsOverlayVisibleProperty =
        AvaloniaProperty.RegisterDirect<PausedOverlay, bool>(
            nameof(IsOverlayVisible),
            e => e.IsOverlayVisible,
            (e, value) => e.IsOverlayVisible = value);

    private ISoundPlayer _soundPlayer;
    private Border _overlayBackground;
    private StackPanel _buttonPanel;

    private bool _isOverlayVisible;

    public PausedOverlay() {
        InitializeComponent();
        // Found by name in the loaded XAML. If a lookup returns null, ShowOverlay and HideOverlay
        // skip their animations.
        _overlayBackground = this.FindControl<Border>("OverlayBackground");
        _buttonPanel = this.FindControl<StackPanel>("ButtonPanel");
    }

    protected override async void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnAttachedToVisualTree(e);
        // OnPropertyChanged depends on this lookup having run before any visibility change.
        _soundPlayer = PresentationScope.FindRequiredService<ISoundPlayer>(this);
    }

    protected override async void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);

        if (change.Property == IsOverlayVisibleProperty) {
            // Any value other than a boxed true, including false, takes the hide branch. The sound
            // starts before the fade and is not awaited.
            if (change.NewValue is bool && (bool)change.NewValue) {
                _soundPlayer.PlaySound(Sound.Pause);
                await ShowOverlay();
            }
            else {
                _soundPlayer.PlaySound(Sound.Resume);
                await HideOverlay();
            }
        }
    }

    private async Task ShowOverlay() {
        if (_overlayBackground != null && _buttonPanel != null) {
            // Enabled before the fade so the buttons can be clicked while they fade in.
            _buttonPanel.IsHitTestVisible = true;

            // The fades run side by side, so this completes when the longer 600 ms panel fade
            // ends.
            await Task.WhenAll(
                AnimationFactory.FadeIn(TimeSpan.FromMilliseconds(500), new CubicEaseOut()).RunAsync(_overlayBackground),
                AnimationFactory.FadeIn(TimeSpan.FromMilliseconds(600), new CubicEaseOut()).RunAsync(_buttonPanel)
                );
        }
    }
    private async Task HideOverlay() {
        if (_overlayBackground != null && _buttonPanel != null) {
            await Task.WhenAll(
                AnimationFactory.FadeOut(TimeSpan.FromMilliseconds(500), new CubicEaseIn()).RunAsync(_overlayBackground),
                AnimationFactory.FadeOut(TimeSpan.FromMilliseconds(500), new CubicEaseIn()).RunAsync(_buttonPanel)
            );

            // Disabled only after both fades finish, so the transparent panel no longer catches
            // clicks.
            _buttonPanel.IsHitTestVisible = false;
        }
    }


    /// <summary>
    /// Passes a null parameter and does nothing when no command is bound.
    /// </summary>
    private void SitBackIn_Click(object? sender, RoutedEventArgs e) {
        SitBackInCommand?.Execute(null);
    }

    private void EndSession_Click(object? sender, RoutedEventArgs e) {
        EndSessionCommand?.Execute(null);
    }

    public ICommand? SitBackInCommand {
        get => GetValue(SitBackInCommandProperty);
        set => SetValue(SitBackInCommandProperty, value);
    }

    public ICommand? EndSessionCommand {
        get => GetValue(EndSessionCommandProperty);
        set => SetValue(EndSessionCommandProperty, value);
    }

    public bool IsOverlayVisible {
        get => _isOverlayVisible;
        set => SetAndRaise(IsOverlayVisibleProperty, ref _isOverlayVisible, value);
    }
}
