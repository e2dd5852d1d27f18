/*
 * Code-behind for a paywall control that offers a fixed list of feature slides and animates a
 * mobile payment panel's height as the view model's IsShowcaseExpanded flag changes. When the
 * DataContext changes, the PropertyChanged subscription moves to the new PaywallViewModel, and the
 * handler reacts only to IsShowcaseExpanded by starting an animation it does not await. Each
 * animation drives the panel's MaxHeight between the height cached at the last collapse and zero.
 * A newer run cancels the one before it through a shared cancellation source. Tapping a slide
 * image runs the view model's toggle command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.Media.Imaging;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    /// <summary>
    /// The bitmaps load once, when the type is first initialized, and every PaywallView instance
    /// shares them; three slides also carry a separate mobile image.
    /// </summary>
    private static readonly IReadOnlyList<PaywallFeatureSlide> _sharedSlides =
    [
        new(LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-teltetec-upsell.png"),
            "Practice Every Teltetec Spot",
            "Access 400+ quizzes so you can keep learning the why behind winning plays"),
        new(LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-sim-browser-upsell.png"),
            "Study Unlimited Strategies",
            "Every stack depth and game type (100 million solves) for one simple price"),
        new(LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-leaderboard-upsell.png"),
            "Climb the Global Leaderboard",
            "Play unlimited leaderboard drills and compete for prizes and a spot on the podium"),
        new(LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-drills-upsell.png"),
            "Build Targeted Drills",
            "Practice specific situations until the best play becomes second nature"),
        new(LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-aggregated-reports-upsell.png"),
            "Unlock Aggregated Reports",
            "See how your strategy changes across every flop and turn, filtered the way you study",
            MobileImageOverride: LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-aggregated-reports-upsell-mobile.png")),
        new(LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-turn-heatmap-upsell.png"),
            "See every turn at a glance",
            "Compare strategy, EV and equity for all turn cards in one color-coded grid",
            MobileImageOverride: LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-turn-heatmap-upsell-mobile.png")),
        new(LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-solver-upsell.png"),
            "Solve any spot you can imagine",
            "Set your own ranges, board, stacks and bet sizes, then solve the flop, turn and river",
            MobileImageOverride: LoadSlideImage("avares://Belrirel.Ui/Assets/Images/paywall/new-solver-upsell-mobile.png"))
    ];

    private static readonly TimeSpan ShowcaseAnimationDuration = TimeSpan.FromMilliseconds(250);
    private PaywallViewModel? _observedViewModel;
    private CancellationTokenSource? _showcaseAnimationCts;
    /// <summary>
    /// Set to the panel's height at the start of each collapse and used as the target when
    /// expanding; it stays zero until the first collapse.
    /// </summary>
    private double _paymentPanelHeight;

    public PaywallView()
    {
        InitializeComponent();
    }

    public IReadOnlyList<PaywallFeatureSlide> Slides => _sharedSlides;

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // Detaching first means a replaced view model can no longer start animations on this view.
        if (_observedViewModel is not null)
            _observedViewModel.PropertyChanged -= OnViewModelPropertyChanged;

        // A null or differently typed DataContext leaves nothing observed, so the tap handler and
        // animations then do nothing.
        _observedViewModel = DataContext as PaywallViewModel;

        if (_observedViewModel is not null)
            _observedViewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(PaywallViewModel.IsShowcaseExpanded))
            return;

        // A true value means the showcase expanded, so the panel collapses; the task is discarded
        // and runs on its own.
        if (_observedViewModel is { } vm)
            _ = AnimateMobilePaymentPanel(vm.IsShowcaseExpanded);
    }

    private async Task AnimateMobilePaymentPanel(bool collapse)
    {
        var panel = this.FindControl<Grid>("MobilePaymentPanel");
        if (panel is null)
            return;

        // Cancel any in-flight animation to avoid conflicts
        _showcaseAnimationCts?.Cancel();
        // Each run owns its source, and storing it in the field lets the next call cancel this
        // run.
        var cts = new CancellationTokenSource();
        _showcaseAnimationCts = cts;

        double fromHeight, toHeight;

        if (collapse)
        {
            // Animate from current actual height down to 0
            _paymentPanelHeight = panel.Bounds.Height;
            fromHeight = _paymentPanelHeight;
            toHeight = 0;

            // Pin during animation so any content changes don't affect height
            panel.MaxHeight = 0;
        }
        else
        {
            // Animating back open: start from the current height, target the cached height
            fromHeight = panel.Bounds.Height;
            // For example, a collapse that measured 180 means a later expand animates from the
            // current height, usually 0, up to 180.
            toHeight = _paymentPanelHeight;

            // Unpin so the panel can grow to its natural height
            panel.MaxHeight = double.PositiveInfinity;
        }

        // This check comes after MaxHeight is set, so a skipped animation still leaves the panel
        // pinned or unpinned correctly.
        if (!panel.IsEffectivelyVisible || (fromHeight <= 0 && toHeight <= 0))
            return;

        var animation = new Animation
        {
            Duration = ShowcaseAnimationDuration,
            Easing = new CubicEaseOut(),
            Children =
            {
                new KeyFrame
                {
                    Cue = new Cue(0),
                    Setters = { new Setter(Layoutable.MaxHeightProperty, fromHeight) }
                },
                new KeyFrame
                {
                    Cue = new Cue(1),
                    Setters = { new Setter(Layoutable.MaxHeightProperty, toHeight) }
                }
            }
        };

        // On cancellation the animated value stops applying and the local MaxHeight set above
        // takes over.
        await animation.RunAsync(panel, cts.Token);
    }

    private static Bitmap LoadSlideImage(string assetPath)
    {
        // The stream is disposed when the method returns, after the Bitmap constructor has read
        // it.
        using var stream = AssetLoader.Open(new Uri(assetPath));
        return new Bitmap(stream);
    }

    private void OnSlideImageTapped(object? sender, Avalonia.Input.TappedEventArgs e)
    {
        if (_observedViewModel is null) return;
        // Any resulting IsShowcaseExpanded change comes back through OnViewModelPropertyChanged,
        // which animates the panel.
        _observedViewModel.ToggleShowcaseCommand.Execute(null);
    }
}
