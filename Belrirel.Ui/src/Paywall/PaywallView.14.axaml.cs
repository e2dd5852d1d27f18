/*
 * Builds the paywall's mobile layout in code as one vertical StackPanel. Each section is wired to
 * the data context by property-name bindings and holds no data of its own. Sections are appended
 * in display order: sale header, plan selector, trial cards, tier list, gate notice, loading bar,
 * status text, primary button, unlock button, sale terms and footer. Flags such as IsLoading,
 * IsMobileGated and ShowCompactTiers switch the layout between states. Templates and brushes come
 * from FindResource, so a missing key or wrong type leaves the property null through the `as`
 * casts.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    public PaywallView()
    {
        // Loads the companion markup for this partial class.
        this.InitializeComponent();
    }

    /// <summary>
    /// Returns a new, detached tree on every call; the caller must attach it. Resource lookups only
    /// succeed if the keys are reachable from this control when the method runs.
    /// </summary>
    private StackPanel BuildMobileContent()
    {
        var root = new StackPanel { Spacing = 16 };

        var saleHeader = new StackPanel { Spacing = 4 };
        root.Children.Add(saleHeader);
        // Binding the header rather than each child hides the headline and countdown together when
        // IsSaleActive is false.
        saleHeader.Bind(IsVisibleProperty, new Binding("IsSaleActive"));

        var saleHeadline = new TextBlock();
        saleHeader.Children.Add(saleHeadline);
        AutomationProperties.SetAutomationId(saleHeadline, "PaywallSaleHeadline");
        saleHeadline.Classes.Add("h4");
        saleHeadline.Foreground = this.FindResource("BrushGreyscale050") as IBrush;
        saleHeadline.Bind(TextBlock.TextProperty, new Binding("SaleHeadline"));
        saleHeadline.TextWrapping = TextWrapping.Wrap;

        var saleCountdown = new TextBlock();
        saleHeader.Children.Add(saleCountdown);
        AutomationProperties.SetAutomationId(saleCountdown, "PaywallSaleCountdown");
        saleCountdown.Classes.Add("label-s");
        saleCountdown.Foreground = this.FindResource("BrushGreyscale100") as IBrush;
        // The null-or-empty check keeps a bare "Ends in " from showing. A value such as "2h 15m"
        // shows as "Ends in 2h 15m".
        saleCountdown.Bind(IsVisibleProperty, new Binding("SaleCountdown") { Converter = StringConverters.IsNotNullOrEmpty });
        saleCountdown.Bind(TextBlock.TextProperty, new Binding("SaleCountdown") { StringFormat = "Ends in {0}" });

        var planSelector = new ContentControl();
        root.Children.Add(planSelector);
        // An empty Binding passes the whole data context as content, so the PlanSelector template
        // can bind to any view-model property.
        planSelector.Bind(ContentControl.ContentProperty, new Binding());
        planSelector.ContentTemplate = this.FindResource("PlanSelector") as IDataTemplate;

        var trialCards = new Grid
        {
            ClipToBounds = false,
            ColumnDefinitions = new ColumnDefinitions("*,*"),
            ColumnSpacing = 8,
        };
        root.Children.Add(trialCards);
        // Both inputs must be true for the cards to show. With IsLoading false and IsMobileGated
        // true, And(true, false) gives false, and the cards are hidden.
        trialCards.Bind(IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("IsLoading") { Converter = BoolConverters.Not },
                new Binding("IsMobileGated") { Converter = BoolConverters.Not },
            },
        });

        var firstTrialCard = new ContentControl();
        trialCards.Children.Add(firstTrialCard);
        firstTrialCard.Bind(ContentControl.ContentProperty, new Binding("FirstTrialProduct"));
        firstTrialCard.ContentTemplate = this.FindResource("MobileFreeTrialVariantCCard") as IDataTemplate;
        // Each card hides itself when its product is null. With only FirstTrialProduct set, column
        // 1 stays empty and column 0 keeps its half width.
        firstTrialCard.Bind(IsVisibleProperty, new Binding("FirstTrialProduct") { Converter = ObjectConverters.IsNotNull });

        var secondTrialCard = new ContentControl();
        trialCards.Children.Add(secondTrialCard);
        // The first card has no column set, so it sits in the default column 0.
        Grid.SetColumn(secondTrialCard, 1);
        secondTrialCard.Bind(ContentControl.ContentProperty, new Binding("SecondTrialProduct"));
        secondTrialCard.ContentTemplate = this.FindResource("MobileFreeTrialVariantCCard") as IDataTemplate;
        secondTrialCard.Bind(IsVisibleProperty, new Binding("SecondTrialProduct") { Converter = ObjectConverters.IsNotNull });

        var tierList = new ItemsControl { ClipToBounds = false };
        root.Children.Add(tierList);
        tierList.Bind(ItemsControl.ItemsSourceProperty, new Binding("MobileTierProducts"));
        tierList.ItemTemplate = this.FindResource("MobilePlanTierCard") as IDataTemplate;
        // Replaces the default items panel with the shared compact panel resource.
        tierList.ItemsPanel = this.FindResource("CompactTierItemsPanel") as ITemplate<Panel?>;
        // Unlike the trial cards, this check ignores IsMobileGated. The tier list can show while
        // gated if ShowCompactTiers is true and loading has finished.
        tierList.Bind(IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("IsLoading") { Converter = BoolConverters.Not },
                new Binding("ShowCompactTiers"),
            },
        });

        var gateNotice = new ContentControl();
        root.Children.Add(gateNotice);
        gateNotice.Classes.Add("paywall-mobile-notice");
        gateNotice.Bind(ContentControl.ContentProperty, new Binding());
        gateNotice.ContentTemplate = this.FindResource("GateNotice") as IDataTemplate;
        // Shares the IsMobileGated flag with unlockCta further down, so the notice and its unlock
        // action appear and disappear together.
        gateNotice.Bind(IsVisibleProperty, new Binding("IsMobileGated"));

        var loadingBar = new ProgressBar { Height = 4, IsIndeterminate = true };
        root.Children.Add(loadingBar);
        loadingBar.Bind(IsVisibleProperty, new Binding("IsLoading"));

        var statusMessage = new TextBlock();
        root.Children.Add(statusMessage);
        AutomationProperties.SetAutomationId(statusMessage, "PaywallStatusMessage");
        statusMessage.Classes.Add("label-xs");
        statusMessage.Classes.Add("paywall-status");
        // Toggles the "fading" style class as IsStatusFading changes. Any visual effect depends on
        // a style for that class.
        statusMessage.BindClass("fading", new Binding("IsStatusFading"), null);
        statusMessage.Foreground = this.FindResource("BrushGreyscale100") as IBrush;
        statusMessage.HorizontalAlignment = HorizontalAlignment.Center;
        // An empty or null message hides the text, so it takes no vertical space between the
        // loading bar and the button.
        statusMessage.Bind(IsVisibleProperty, new Binding("StatusMessage") { Converter = StringConverters.IsNotNullOrEmpty });
        statusMessage.Bind(TextBlock.TextProperty, new Binding("StatusMessage"));
        statusMessage.TextAlignment = TextAlignment.Center;
        statusMessage.TextWrapping = TextWrapping.Wrap;

        var primaryCta = new SolidButton
        {
            Height = 48,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Center,
        };
        root.Children.Add(primaryCta);
        AutomationProperties.SetAutomationId(primaryCta, "PaywallPrimaryCta");
        primaryCta.Classes.Add("l");
        primaryCta.Classes.Add("primary");
        primaryCta.Bind(Button.CommandProperty, new Binding("PrimaryCtaCommand"));
        primaryCta.Bind(ContentControl.ContentProperty, new Binding("PrimaryCtaText"));
        primaryCta.Bind(IsEnabledProperty, new Binding("IsPrimaryCtaEnabled"));
        // The leading "!" negates HidePrimaryCta in the binding path, so the button shows when
        // that flag is false.
        primaryCta.Bind(IsVisibleProperty, new Binding("!HidePrimaryCta"));

        var unlockCta = new ContentControl();
        root.Children.Add(unlockCta);
        unlockCta.Bind(ContentControl.ContentProperty, new Binding());
        unlockCta.ContentTemplate = this.FindResource("MobileGateUnlockCta") as IDataTemplate;
        unlockCta.Bind(IsVisibleProperty, new Binding("IsMobileGated"));

        var saleTerms = new TextBlock();
        root.Children.Add(saleTerms);
        AutomationProperties.SetAutomationId(saleTerms, "PaywallSaleTerms");
        saleTerms.Classes.Add("label-xs");
        saleTerms.Foreground = this.FindResource("BrushGreyscale200") as IBrush;
        saleTerms.Bind(IsVisibleProperty, new Binding("ShowSaleTerms"));
        saleTerms.Bind(TextBlock.TextProperty, new Binding("SaleTermsText"));
        saleTerms.TextWrapping = TextWrapping.Wrap;

        var footerActions = new ContentControl();
        root.Children.Add(footerActions);
        footerActions.Bind(ContentControl.ContentProperty, new Binding());
        // The footer has no visibility binding, so it stays visible in every state.
        footerActions.ContentTemplate = this.FindResource("MobileFooterActions") as IDataTemplate;

        return root;
    }
}
