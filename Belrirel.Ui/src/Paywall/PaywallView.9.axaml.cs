/*
 * Builds the paywall's desktop layout in code as a three-row grid: slide copy on top, plan
 * selection, sale, gate and busy content in the middle, and a footer with the status line, calls
 * to action and terms. Most elements take their text and visibility from bindings on the inherited
 * data context, so the view model decides what shows. Small helpers wrap keyed data templates in
 * content controls, join a flag with "not busy", and fetch brushes and templates from resources.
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
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    public PaywallView()
    {
        InitializeComponent();
    }

    private Control BuildDesktopLayout()
    {
        // Auto rows size the slide copy and footer to their content, and the star row gives the
        // middle content whatever height is left.
        var layout = new Grid
        {
            Margin = new Thickness(24, 56, 24, 24),
            RowDefinitions = new RowDefinitions("Auto,*,Auto"),
            RowSpacing = 28
        };

        var slideCopy = new SlideCopyPresenter
        {
            VerticalAlignment = VerticalAlignment.Top,
            ItemTemplate = Resource<IDataTemplate>("DesktopSlideCopy")
        };
        Grid.SetRow(slideCopy, 0);
        // The slides come from the element named Root through ElementName, not from the data
        // context, while the selected index on the next line does use the data context.
        slideCopy.Bind(ItemsControl.ItemsSourceProperty, new Binding("Slides") { ElementName = "Root" });
        slideCopy.Bind(SlideCopyPresenter.SelectedIndexProperty, new Binding("SelectedSlideIndex"));
        layout.Children.Add(slideCopy);

        var content = new StackPanel { Spacing = 24 };
        Grid.SetRow(content, 1);
        layout.Children.Add(content);

        // TemplatedContent binds the control's Content to the data context itself, so the
        // PlanSelector template renders against the view model.
        content.Children.Add(TemplatedContent("PlanSelector"));

        var sale = new StackPanel { Spacing = 4 };
        // The whole sale block is hidden unless IsSaleActive is true, whatever its children's own
        // bindings say.
        sale.Bind(Visual.IsVisibleProperty, new Binding("IsSaleActive"));

        var saleHeadline = new TextBlock
        {
            Foreground = Resource<IBrush>("BrushGreyscale050"),
            TextWrapping = TextWrapping.Wrap,
            Classes = { "h4" }
        };
        AutomationProperties.SetAutomationId(saleHeadline, "PaywallSaleHeadline");
        saleHeadline.Bind(TextBlock.TextProperty, new Binding("SaleHeadline"));
        sale.Children.Add(saleHeadline);

        var saleCountdown = new TextBlock
        {
            Foreground = Resource<IBrush>("BrushGreyscale100"),
            Classes = { "label-s" }
        };
        AutomationProperties.SetAutomationId(saleCountdown, "PaywallSaleCountdown");
        // Hiding the countdown when SaleCountdown is null or empty keeps a bare "Ends in " from
        // showing. A value such as "2h 10m" shows as "Ends in 2h 10m".
        saleCountdown.Bind(Visual.IsVisibleProperty, new Binding("SaleCountdown") { Converter = StringConverters.IsNotNullOrEmpty });
        saleCountdown.Bind(TextBlock.TextProperty, new Binding("SaleCountdown") { StringFormat = "Ends in {0}" });
        sale.Children.Add(saleCountdown);

        content.Children.Add(sale);

        var currentPlan = TemplatedContent("CurrentPlanCard");
        // The card shows only while IsBusy is false and HasCurrentPlan is true.
        currentPlan.Bind(Visual.IsVisibleProperty, NotBusyAnd("HasCurrentPlan"));
        content.Children.Add(currentPlan);

        // Both children sit in this grid's single cell, so the gate notice, added later, draws
        // over the plan picker.
        var plans = new Grid();

        var planPicker = new ItemsControl
        {
            ClipToBounds = false,
            ItemTemplate = Resource<IDataTemplate>("DesktopPlanTierCard"),
            ItemsPanel = new FuncTemplate<Panel?>(BuildDesktopPlanPickerPanel)
        };
        AutomationProperties.SetAutomationId(planPicker, "PaywallDesktopPlanPicker");
        // The paywall-gate-covered class is set while IsGateActive is true, which lets styles
        // target the picker while the gate notice lies over it.
        planPicker.BindClass("paywall-gate-covered", new Binding("IsGateActive"), null!);
        planPicker.Bind(ItemsControl.ItemsSourceProperty, new Binding("Tiers"));
        planPicker.Bind(Visual.IsVisibleProperty, NotBusyAnd("ShowPlanPicker"));
        plans.Children.Add(planPicker);

        var gateNotice = TemplatedContent("GateNotice");
        gateNotice.Bind(Visual.IsVisibleProperty, new Binding("IsGateActive"));
        plans.Children.Add(gateNotice);

        content.Children.Add(plans);

        var stripeSwitchInformation = new Border
        {
            Padding = new Thickness(16),
            Background = Resource<IBrush>("BrushGreyscale700"),
            CornerRadius = new CornerRadius(12)
        };
        AutomationProperties.SetAutomationId(stripeSwitchInformation, "PaywallStripeSwitchInformation");
        stripeSwitchInformation.Bind(Visual.IsVisibleProperty, NotBusyAnd("ShowStripeSwitchInformation"));

        var stripeSwitchText = new TextBlock
        {
            Foreground = Resource<IBrush>("BrushGreyscale050"),
            TextWrapping = TextWrapping.Wrap,
            Classes = { "label-s" }
        };
        stripeSwitchText.Bind(TextBlock.TextProperty, new Binding("StripeSwitchInformation"));
        stripeSwitchInformation.Child = stripeSwitchText;

        content.Children.Add(stripeSwitchInformation);

        var busyIndicator = new ProgressBar
        {
            Height = 4,
            IsIndeterminate = true
        };
        // The bar shows while IsBusy is true, the same flag that hides every NotBusyAnd element,
        // so the two swap places.
        busyIndicator.Bind(Visual.IsVisibleProperty, new Binding("IsBusy"));
        content.Children.Add(busyIndicator);

        var footer = new StackPanel { Spacing = 8 };
        Grid.SetRow(footer, 2);
        layout.Children.Add(footer);

        var statusMessage = new TextBlock
        {
            Foreground = Resource<IBrush>("BrushGreyscale100"),
            HorizontalAlignment = HorizontalAlignment.Center,
            TextAlignment = TextAlignment.Center,
            TextWrapping = TextWrapping.Wrap,
            Classes = { "label-xs", "paywall-status" }
        };
        AutomationProperties.SetAutomationId(statusMessage, "PaywallStatusMessage");
        // The fading class follows IsStatusFading. Visibility depends only on whether
        // StatusMessage has text.
        statusMessage.BindClass("fading", new Binding("IsStatusFading"), null!);
        statusMessage.Bind(Visual.IsVisibleProperty, new Binding("StatusMessage") { Converter = StringConverters.IsNotNullOrEmpty });
        statusMessage.Bind(TextBlock.TextProperty, new Binding("StatusMessage"));
        footer.Children.Add(statusMessage);

        var primaryCta = new SolidButton
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Padding = new Thickness(24, 12, 24, 12),
            ContentTemplate = Resource<IDataTemplate>("DesktopCtaLabel"),
            Classes = { "l", "primary" }
        };
        AutomationProperties.SetAutomationId(primaryCta, "PaywallPrimaryCta");
        primaryCta.Bind(Button.CommandProperty, new Binding("PrimaryActionCommand"));
        // The label value is drawn through the DesktopCtaLabel template set above.
        primaryCta.Bind(ContentControl.ContentProperty, new Binding("PrimaryActionLabel"));
        // The leading "!" negates IsGated. The unlock button below follows a different property,
        // IsGateActive.
        primaryCta.Bind(Visual.IsVisibleProperty, new Binding("!IsGated"));
        footer.Children.Add(primaryCta);

        var gateUnlockCta = TemplatedContent("DesktopGateUnlockCta");
        gateUnlockCta.Bind(Visual.IsVisibleProperty, new Binding("IsGateActive"));
        footer.Children.Add(gateUnlockCta);

        var saleTerms = new TextBlock
        {
            Foreground = Resource<IBrush>("BrushGreyscale200"),
            TextWrapping = TextWrapping.Wrap,
            Classes = { "label-xs" }
        };
        AutomationProperties.SetAutomationId(saleTerms, "PaywallSaleTerms");
        // The terms have their own ShowSaleTerms flag and do not follow IsSaleActive.
        saleTerms.Bind(Visual.IsVisibleProperty, new Binding("ShowSaleTerms"));
        saleTerms.Bind(TextBlock.TextProperty, new Binding("SaleTerms"));
        footer.Children.Add(saleTerms);

        footer.Children.Add(TemplatedContent("Footer"));

        return layout;
    }

    /// <summary>
    /// The empty Binding hands the whole data context to the template. A missing key leaves
    /// ContentTemplate null.
    /// </summary>
    private ContentControl TemplatedContent(string templateKey)
    {
        var control = new ContentControl { ContentTemplate = Resource<IDataTemplate>(templateKey) };
        control.Bind(ContentControl.ContentProperty, new Binding());
        return control;
    }

    /// <summary>
    /// The result is true only when IsBusy is false and the named flag is true. For example, IsBusy
    /// false with ShowPlanPicker true gives true, and IsBusy true gives false whatever the flag is.
    /// </summary>
    private static MultiBinding NotBusyAnd(string path) => new()
    {
        Converter = BoolConverters.And,
        Bindings =
        {
            new Binding("IsBusy") { Converter = BoolConverters.Not },
            new Binding(path)
        }
    };

    /// <summary>
    /// FindResource searches from this control up through its resource scopes, and the "as" cast
    /// turns a resource of another type into null instead of throwing.
    /// </summary>
    private T? Resource<T>(string key) where T : class => this.FindResource(key) as T;
}
