/*
 * Builds, in code, a mobile paywall layout: a vertical stack holding a plan selector, a list of
 * product cards, a busy bar, a status line and footer actions. Each part binds to the inherited
 * data context, which is expected to be a PaywallViewModel. Named templates, panels and brushes
 * come from resources; because of the `as` casts, a missing or mistyped key leaves that value
 * null.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView
{
    private Control BuildMobileVariantBLayout()
    {
        var root = new StackPanel { Spacing = 16d };

        var planSelector = new ContentControl();
        root.Children.Add(planSelector);
        // An empty Binding binds Content to the data context itself, so the PlanSelector template
        // receives the whole view model.
        planSelector.Bind(ContentControl.ContentProperty, new Binding());
        planSelector.ContentTemplate = this.FindResource("PlanSelector") as IDataTemplate;

        var productsHost = new Grid { ClipToBounds = false };
        root.Children.Add(productsHost);

        var products = new ItemsControl();
        productsHost.Children.Add(products);
        products.Bind(ItemsControl.ItemsSourceProperty, new Binding(nameof(PaywallViewModel.MobilePlanProducts)));
        // This is the inverse of the progress bar's binding below, so while IsBusy is true the
        // cards hide and the bar shows instead.
        products.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.IsBusy))
        {
            Converter = BoolConverters.Not
        });
        products.ItemTemplate = this.FindResource("MobileFreeTrialVariantBCard") as IDataTemplate;
        products.ItemsPanel = this.FindResource("CompactTierItemsPanel") as ITemplate<Panel>;

        var busyIndicator = new ProgressBar
        {
            Height = 4d,
            IsIndeterminate = true
        };
        root.Children.Add(busyIndicator);
        busyIndicator.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.IsBusy)));

        var statusMessage = new TextBlock();
        root.Children.Add(statusMessage);
        AutomationProperties.SetAutomationId(statusMessage, "PaywallStatusMessage");
        statusMessage.Classes.Add("label-xs");
        statusMessage.Classes.Add("paywall-status");
        // Adds the "fading" class while HasError is true and removes it when HasError is false.
        statusMessage.BindClass("fading", new Binding(nameof(PaywallViewModel.HasError)), null);
        statusMessage.Foreground = this.FindResource("BrushGreyscale100") as IBrush;
        statusMessage.HorizontalAlignment = HorizontalAlignment.Center;
        // Hides the line when StatusMessage is null or empty, so no blank text occupies the stack.
        statusMessage.Bind(Visual.IsVisibleProperty, new Binding(nameof(PaywallViewModel.StatusMessage))
        {
            Converter = StringConverters.IsNotNullOrEmpty
        });
        statusMessage.Bind(TextBlock.TextProperty, new Binding(nameof(PaywallViewModel.StatusMessage)));
        statusMessage.TextAlignment = TextAlignment.Center;
        statusMessage.TextWrapping = TextWrapping.Wrap;

        var footerActions = new ContentControl();
        root.Children.Add(footerActions);
        footerActions.Bind(ContentControl.ContentProperty, new Binding());
        footerActions.ContentTemplate = this.FindResource("MobileFooterActions") as IDataTemplate;

        return root;
    }

    private IDataTemplate CreatePaywallTemplate()
    {
        // Both lambda parameters are discarded, so the built content never depends on the item
        // passed to the template.
        return new FuncDataTemplate<PaywallViewModel>((_, _) => BuildPaywallTemplateContent());
    }
}
