/*
 * Code-behind for the paywall view that connects plan cards to their row layout and builds the
 * mobile paywall in code. The constructor hooks the plan-card ItemsControl so that each prepared
 * card is registered with a row panel, and so that resizing re-arranges that row. Once the view is
 * in the visual tree and holds a PaywallViewModel, it gives the view model two callbacks: one that
 * forces layout and re-arranges the card rows twice, and one that sends a browse-request message.
 * BuildMobilePaywallContent returns a vertical stack whose children bind to view-model properties
 * through the inherited DataContext.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    /// <summary>
    /// Row panel that positions the mobile plan cards; it comes from the named
    /// PaywallMobileCardsPanel and is null-checked before every use.
    /// </summary>
    private MobilePlanCardRow? _mobilePlanCardRow;
    /// <summary>
    /// Comparison row; every use is null-checked, and welcome comparison cards are registered with
    /// it only when it is set.
    /// </summary>
    private WelcomePlanComparisonRow? _welcomePlanComparisonRow;

    public PaywallView()
    {
        // Must run first: it creates the named controls read on the next lines, which would be
        // null before it.
        InitializeComponent();

        _mobilePlanCardRow = PaywallMobileCardsPanel;
        // ContainerPrepared fires as each item container is materialized, so cards are registered
        // as they are created rather than all at once.
        PaywallPlanCards.ContainerPrepared += OnPlanCardPrepared;
        PaywallPlanCards.SizeChanged += OnPlanSelectorSizeChanged;

        // Hooking up the view model waits until attachment, because DataContext may not be set yet
        // while the constructor runs.
        AttachedToVisualTree += OnAttachedToVisualTree;
    }

    private void OnAttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
    {
        // If the view model is already present, attach now; otherwise attach when DataContext
        // changes, and every later change to another PaywallViewModel attaches again and replaces
        // its callbacks.
        if (DataContext is PaywallViewModel vm)
            AttachToViewModel(vm);
        else
            DataContextChanged += (_, __) =>
            {
                if (DataContext is PaywallViewModel vm2)
                    AttachToViewModel(vm2);
            };
    }

    private void AttachToViewModel(PaywallViewModel vm)
    {
        // UpdateLayout runs measure and arrange synchronously, and then the rows are invalidated
        // so they re-place their registered cards. The awaited dispatcher call repeats the
        // invalidation at Render priority, so the rows arrange again after layout work queued by
        // the first pass.
        vm.PlanCardsStabilize = async () =>
        {
            UpdateLayout();
            if (_mobilePlanCardRow is { } mobileCardRow) mobileCardRow.InvalidateArrange();
            if (_welcomePlanComparisonRow is { } comparisonRow) comparisonRow.InvalidateArrange();
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                if (_mobilePlanCardRow is { } mobileCardRow) mobileCardRow.InvalidateArrange();
                if (_welcomePlanComparisonRow is { } comparisonRow) comparisonRow.InvalidateArrange();
            }, DispatcherPriority.Render);
        };

        // Sends through the shared weak-reference messenger with the view model's Navigation; if
        // no recipient is registered, the send has no effect.
        vm.ExitToBrowse = () => WeakReferenceMessenger.Default.Send(new MobilePaywallBrowseRequestedMessage(vm.Navigation));
    }

    private void OnPlanCardPrepared(object? sender, ContainerPreparedEventArgs e)
    {
        // Only ContentPresenter containers carry a card child; any other container is ignored.
        if (e.Container is not ContentPresenter presenter) return;
        // Only LcPlanCards with UsesFeaturedScale true are registered; non-featured cards are left
        // to the panel's normal layout. Comparison cards are registered under their Tier.
        if (presenter.Child is LcPlanCard { UsesFeaturedScale: true } card && _mobilePlanCardRow is { } mobileRow)
            mobileRow.RegisterFeaturedCard(card);
        else if (presenter.Child is WelcomeComparePlanCard { Tier: var tier } && _welcomePlanComparisonRow is { } comparisonRow)
            comparisonRow.RegisterPlanCard(tier, presenter.Child);
    }

    /// <summary>
    /// A size change of the selector re-arranges the mobile row so the cards fit the new size.
    /// </summary>
    private void OnPlanSelectorSizeChanged(object? sender, SizeChangedEventArgs e)
        => _mobilePlanCardRow?.InvalidateArrange();

    private Control BuildMobilePaywallContent()
    {
        var root = new StackPanel { Spacing = 16 };

        // Sale banner
        var saleBanner = new StackPanel
        {
            Margin = new Thickness(0, 14, 0, 0),
            Spacing = 4,
        };
        // Bindings without a Source resolve against the DataContext this view passes down, which
        // is the paywall view model.
        saleBanner.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.IsSaleActive)));

        // If a resource is missing or is not a brush, the as cast leaves Foreground null.
        var saleHeadline = new TextBlock
        {
            Foreground = FindResource("BrushGreyscale050") as IBrush,
            TextAlignment = TextAlignment.Center,
            TextWrapping = TextWrapping.Wrap,
        };
        AutomationProperties.SetAutomationId(saleHeadline, "PaywallSaleHeadline");
        saleHeadline.Classes.Add("h4");
        saleHeadline.Bind(TextBlock.TextProperty, new Binding(nameof(PaywallViewModel.SaleHeadline)));
        saleBanner.Children.Add(saleHeadline);

        var saleCountdown = new TextBlock
        {
            Foreground = FindResource("BrushGreyscale100") as IBrush,
            TextAlignment = TextAlignment.Center,
        };
        AutomationProperties.SetAutomationId(saleCountdown, "PaywallSaleCountdown");
        saleCountdown.Classes.Add("label-s");
        // The countdown is hidden when the text is null or empty; otherwise it reads, for example,
        // "Ends in 2h 5m" for a value of "2h 5m".
        saleCountdown.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.SaleCountdown))
        {
            Converter = StringConverters.IsNotNullOrEmpty,
        });
        saleCountdown.Bind(TextBlock.TextProperty, new Binding(nameof(PaywallViewModel.SaleCountdown))
        {
            StringFormat = "Ends in {0}",
        });
        saleBanner.Children.Add(saleCountdown);

        root.Children.Add(saleBanner);

        // Plan selector
        var planSelector = new ContentControl
        {
            ContentTemplate = FindResource("PlanSelector") as IDataTemplate,
        };
        // An empty Binding sets Content to the DataContext itself, so the PlanSelector template
        // receives the whole view model.
        planSelector.Bind(ContentControl.ContentProperty, new Binding());
        root.Children.Add(planSelector);

        // Plan cards
        var planCards = new ItemsControl
        {
            Margin = new Thickness(0, 2, 0, 0),
            ClipToBounds = false,
            ItemsPanel = FindResource("MobilePlanCardRowPanel") as ITemplate<Panel?>,
        };
        // Shown only when both values are false. For example, IsLoading false and IsMobileGated
        // true become true and false after Not, And gives false, and the cards are hidden.
        planCards.Bind(Visual.IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding(nameof(PaywallViewModel.IsLoading)) { Converter = BoolConverters.Not },
                new Binding(nameof(PaywallViewModel.IsMobileGated)) { Converter = BoolConverters.Not },
            },
        });
        // The converter re-runs whenever any of the three values changes; the templates below
        // choose a card builder by item type.
        planCards.Bind(ItemsControl.ItemsSourceProperty, new MultiBinding
        {
            Converter = MobilePlanCardRowConverter.Instance,
            Bindings =
            {
                new Binding(nameof(PaywallViewModel.IsAnnualSelected)),
                new Binding(nameof(PaywallViewModel.CurrentPlanId)),
                new Binding(nameof(PaywallViewModel.MobilePlanProducts)),
            },
        });
        // The builders ignore the item; the ContentPresenter passes the item to the built card as
        // its DataContext.
        planCards.DataTemplates.Add(new FuncDataTemplate<CurrentPlanCardItem>((_, _) => BuildCurrentPlanCard()));
        planCards.DataTemplates.Add(new FuncDataTemplate<MobilePlanProductDisplay>((_, _) => BuildMobilePlanProductCard()));
        root.Children.Add(planCards);

        // Gate notice
        var gateNotice = new ContentControl
        {
            ContentTemplate = FindResource("GateNotice") as IDataTemplate,
        };
        gateNotice.Classes.Add("paywall-mobile-notice");
        gateNotice.Bind(ContentControl.ContentProperty, new Binding());
        // The gate notice and the unlock action further down are shown exactly when IsMobileGated
        // is true, the case in which the plan cards are hidden.
        gateNotice.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.IsMobileGated)));
        root.Children.Add(gateNotice);

        // Loading indicator
        var loadingBar = new ProgressBar
        {
            Height = 4,
            IsIndeterminate = true,
        };
        loadingBar.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.IsLoading)));
        root.Children.Add(loadingBar);

        // Status message
        var statusMessage = new TextBlock
        {
            Foreground = FindResource("BrushGreyscale100") as IBrush,
            HorizontalAlignment = HorizontalAlignment.Center,
            TextAlignment = TextAlignment.Center,
            TextWrapping = TextWrapping.Wrap,
        };
        AutomationProperties.SetAutomationId(statusMessage, "PaywallStatusMessage");
        statusMessage.Classes.Add("label-xs");
        statusMessage.Classes.Add("paywall-status");
        // Adds the "fading" class while IsStatusFading is true and removes it when it is false.
        statusMessage.BindClass("fading", new Binding(nameof(PaywallViewModel.IsStatusFading)), null);
        statusMessage.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.StatusMessage))
        {
            Converter = StringConverters.IsNotNullOrEmpty,
        });
        statusMessage.Bind(TextBlock.TextProperty, new Binding(nameof(PaywallViewModel.StatusMessage)));
        root.Children.Add(statusMessage);

        // Primary call to action
        var primaryCta = new SolidButton
        {
            Height = 48,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Center,
        };
        AutomationProperties.SetAutomationId(primaryCta, "PaywallPrimaryCta");
        primaryCta.Classes.Add("l");
        primaryCta.Classes.Add("primary");
        primaryCta.Bind(Button.CommandProperty, new Binding(nameof(PaywallViewModel.PrimaryCtaCommand)));
        primaryCta.Bind(ContentControl.ContentProperty, new Binding(nameof(PaywallViewModel.PrimaryCtaText)));
        // The "!" prefix negates the bound value, so the button is visible while
        // IsPrimaryCtaHidden is false.
        primaryCta.Bind(Visual.IsVisibleProperty, new Binding("!" + nameof(PaywallViewModel.IsPrimaryCtaHidden)));
        root.Children.Add(primaryCta);

        // Unlock action for gated access
        var gateUnlockCta = new ContentControl
        {
            ContentTemplate = FindResource("MobileGateUnlockCta") as IDataTemplate,
        };
        gateUnlockCta.Bind(ContentControl.ContentProperty, new Binding());
        gateUnlockCta.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.IsMobileGated)));
        root.Children.Add(gateUnlockCta);

        // Sale terms
        var saleTerms = new TextBlock
        {
            Foreground = FindResource("BrushGreyscale200") as IBrush,
            TextWrapping = TextWrapping.Wrap,
        };
        AutomationProperties.SetAutomationId(saleTerms, "PaywallSaleTerms");
        saleTerms.Classes.Add("label-xs");
        saleTerms.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.ShowSaleTerms)));
        saleTerms.Bind(TextBlock.TextProperty, new Binding(nameof(PaywallViewModel.SaleTerms)));
        root.Children.Add(saleTerms);

        // Footer actions
        var footerActions = new ContentControl
        {
            ContentTemplate = FindResource("MobileFooterActions") as IDataTemplate,
        };
        // Like the other templated sections, the footer template receives the view model as its
        // content.
        footerActions.Bind(ContentControl.ContentProperty, new Binding());
        root.Children.Add(footerActions);

        return root;
    }
}
