using System.Threading.Tasks;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;

using Belrirel.Ui.Commands;
using Belrirel.Ui.Services;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// Surfaces the paywall after welcome; on close shows sign-in when configured and not signed in.
/// </summary>
public partial class PaywallView : UserControl
{
    private static readonly IBrush SelectedPlanCardBrush = new SolidColorBrush(Color.FromRgb(0xF5, 0xF5, 0xF5));

    /// <summary>
    /// Remembers the last view model handed a catalog refresh, so repeated DataContextChanged and
    /// Loaded events refresh each view model once.
    /// </summary>
    private PaywallViewModel? _subscribedViewModel;

    public PaywallView()
    {
        InitializeComponent();
        DataContextChanged += (_, _) => SubscribeOnce();
        Loaded += (_, _) =>
        {
            SubscribeOnce();
            // Background priority ranks below rendering, so the view can paint before the catalog
            // loads; this runs on every load.
            _ = Dispatcher.UIThread.InvokeAsync(
                async () =>
                {
                    if (DataContext is PaywallViewModel pvm)
                    {
                        await pvm.RefreshCatalogAsync().ConfigureAwait(true);
                    }
                },
                DispatcherPriority.Background);
        };
    }

    /// <summary>
    /// Called from <c>OnPaywallCloseRequested</c> after query refresh runs; the paywall hide is scheduled at Background
    /// so the UI can paint before welcome replaces the shell. Wait briefly until this view is unmounted before
    /// presenting sign-in or settings so ordering matches paywall→welcome.
    /// </summary>
    public async Task WaitUntilDetachedForShellContinuationAsync()
    {
        // Polls about once per 16 ms frame until the view leaves the visual tree, giving up after
        // roughly 2500 ms; on timeout it returns normally, so callers may continue while the view
        // is still attached.
        const int maxWaitMs = 2500;
        var waited = 0;
        while (VisualRoot is not null && waited < maxWaitMs)
        {
            await Task.Delay(16).ConfigureAwait(true);
            waited += 16;
        }
    }

    private void SubscribeOnce()
    {
        if (DataContext is not PaywallViewModel vm || vm == _subscribedViewModel)
        {
            return;
        }

        _subscribedViewModel = vm;
        _ = Dispatcher.UIThread.InvokeAsync(
            async () =>
            {
                await vm.RefreshCatalogAsync().ConfigureAwait(true);
            },
            DispatcherPriority.Background);
    }

    private void OnPlanCardTapped(object? sender, TappedEventArgs e)
    {
        if (sender is not Border { Tag: var tag }
            || DataContext is not PaywallViewModel vm
            || !TryParsePlan(tag, out var plan))
        {
            return;
        }

        e.Handled = true;
        vm.SelectedPlanTier = plan;
        UpdatePlanCardVisualStates(vm);
    }

    private void OnPlanCardKeyDown(object? sender, KeyEventArgs e)
    {
        if (sender is not Border { Tag: var tag } border
            || DataContext is not PaywallViewModel vm
            || !TryParsePlan(tag, out var plan))
        {
            return;
        }

        // Other keys stay unhandled and keep bubbling.
        if (e.Key == Key.Enter || e.Key == Key.Space)
        {
            e.Handled = true;
            vm.SelectedPlanTier = plan;
            UpdatePlanCardVisualStates(vm);
        }
    }

    private static bool TryParsePlan(object? tag, out PaywallPlanTier plan)
    {
        plan = PaywallPlanTier.Free;
        // Tag text matches tier names case-insensitively; a non-string tag yields false and Free.
        return tag is string s && System.Enum.TryParse(s, ignoreCase: true, out plan);
    }

    /// <summary>
    /// All four cards are reset so only the selected tier stays highlighted.
    /// </summary>
    private void UpdatePlanCardVisualStates(PaywallViewModel vm)
    {
        ApplyCardState(PlanCardFree, vm.SelectedPlanTier == PaywallPlanTier.Free);
        ApplyCardState(PlanCardPro, vm.SelectedPlanTier == PaywallPlanTier.Pro);
        ApplyCardState(PlanCardPro20, vm.SelectedPlanTier == PaywallPlanTier.Pro20);
        ApplyCardState(PlanCardBusiness, vm.SelectedPlanTier == PaywallPlanTier.Business);
    }

    private static void ApplyCardState(Border card, bool selected)
    {
        card.Classes.Set("selected", selected);
        card.BorderThickness = selected ? new Thickness(2) : new Thickness(1);
        // Keep the card background solid for contrast (opaque backdrop behind paywall).
        // Avoid tinting the card behind cards where the selected state previously felt hidden/greyed.
        card.Background = selected ? SelectedPlanCardBrush : Brushes.White;
    }

    private void OnEscapeClicked(object? sender, RoutedEventArgs e) =>
        PaywallCommands.RequestClosePaywall.Execute(null);
}
