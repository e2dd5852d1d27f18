/*
 * An ItemsControl that stacks every item container in one Panel and shows only the one at
 * SelectedIndex, hiding the rest with zero opacity and no hit testing. Each SelectedIndex change
 * starts FadeAsync: it hides the containers not involved, fades the old one out, then fades the
 * new one in. Changes share _fadeCts, so a newer change cancels the fade still running. Containers
 * created later get their visibility in PrepareContainerForItemOverride.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Styling;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Selected-index-driven item presenter that cross-fades between supplied children.
/// </summary>
public class SlideCopyPresenter : ItemsControl
{
    public static readonly StyledProperty<int> SelectedIndexProperty =
        AvaloniaProperty.Register<SlideCopyPresenter, int>(nameof(SelectedIndex));
    private static readonly TimeSpan FadeOutDuration = TimeSpan.FromMilliseconds(120);
    private static readonly TimeSpan FadeInDuration = TimeSpan.FromMilliseconds(180);
    private CancellationTokenSource? _fadeCts;
    /// <summary>
    /// A plain Panel lays all children over each other, so the cross-fade happens in one place.
    /// </summary>
    static SlideCopyPresenter() => ItemsPanelProperty.OverrideDefaultValue<SlideCopyPresenter>(new FuncTemplate<Panel>(() => new Panel()));
    public int SelectedIndex { get => GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    protected override Type StyleKeyOverride => typeof(ItemsControl);
    protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
    { base.PrepareContainerForItemOverride(container, item, index); Show(container, index == SelectedIndex); }
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    { base.OnPropertyChanged(change); if (change.Property == SelectedIndexProperty) _ = FadeAsync(change.GetOldValue<int>(), change.GetNewValue<int>()); }
    private async Task FadeAsync(int from, int to)
    {
        // Cancelling the previous fade stops it from fading in a container that is no longer
        // selected.
        _fadeCts?.Cancel();
        var cts = new CancellationTokenSource();
        _fadeCts = cts;

        var outgoing = ContainerFromIndex(from);
        var incoming = ContainerFromIndex(to);
        // Hides containers left part-visible by an interrupted earlier fade.
        foreach (var container in GetRealizedContainers().Where(c => c != outgoing && c != incoming)) Show(container, false);
        if (outgoing is not null)
        {
            // Capturing the current opacity lets a half-faded container fade out from where it is
            // rather than jumping to full.
            var start = outgoing.Opacity;
            Show(outgoing, false);
            await Fade(outgoing, start, 0, FadeOutDuration, cts.Token);
        }

        // On cancellation the newer FadeAsync owns the incoming container, so this call stops
        // here.
        if (incoming is not null && !cts.IsCancellationRequested)
        {
            Show(incoming, true);
            await Fade(incoming, 0, 1, FadeInDuration, cts.Token);
        }
    }
    private static void Show(Control container, bool visible)
    {
        container.Opacity = visible ? 1 : 0;
        container.IsHitTestVisible = visible;
    }
    private static Task Fade(Control container, double from, double to, TimeSpan duration, CancellationToken token)
    {
        var opacityAnimation = new Animation
        {
            Duration = duration,
            Easing = new CubicEaseOut(),
            Children =
            {
                new KeyFrame { Cue = new Cue(0), Setters = { new Setter(OpacityProperty, from) } },
                new KeyFrame { Cue = new Cue(1), Setters = { new Setter(OpacityProperty, to) } }
            }
        };

        return opacityAnimation.RunAsync(container, token);
    }
}
