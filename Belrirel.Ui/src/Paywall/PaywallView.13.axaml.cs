/*
 * Builds parts of the paywall UI in code as static factories that return plain objects. Build_47
 * makes a centered header with a title and description, and Build_49 stacks a plan selector, a
 * status line, a trial button and footer actions. Build_48 and Build_50 wrap Build_49 and Build_51
 * in data templates typed to PaywallViewModel, passing the services argument through. Text comes
 * from bindings on the data context, and brushes come from resource observables, so they update
 * when those resources change.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private partial class PaywallTemplates
    {
        public static object Build_47(IServiceProvider services)
        {
            var title = new TextBlock
            {
                Classes = { "h1" },
                [!TextBlock.TextProperty] = new Binding("Title")
            };
            // Binding to the resource observable, rather than reading the brush once, lets the
            // foreground follow later changes to BrushGreyscale050 or a lookup that only resolves
            // once the control joins the tree.
            title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"));

            var description = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Classes = { "body-small" },
                [!TextBlock.TextProperty] = new Binding("Description"),
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale100"));

            return new StackPanel
            {
                Spacing = 16,
                Children =
                {
                    new Viewbox
                    {
                        // DownOnly with Uniform shrinks a title that is too wide for the available
                        // width while keeping its proportions, but never enlarges a short title.
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Stretch = Stretch.Uniform,
                        StretchDirection = StretchDirection.DownOnly,
                        Child = title
                    },
                    description
                }
            };
        }

        public static object Build_48(IServiceProvider services)
        {
            // Each time the template builds, it calls Build_49 for a fresh control tree and
            // ignores both lambda arguments.
            return new FuncDataTemplate<PaywallViewModel>((_, _) => (Control)Build_49(services));
        }

        public static object Build_49(IServiceProvider services)
        {
            // The empty Binding passes the data context itself as content, so the PlanSelector
            // template receives the whole view model.
            var planSelector = new ContentControl { [!ContentControl.ContentProperty] = new Binding() };
            planSelector.Bind(ContentControl.ContentTemplateProperty, planSelector.GetResourceObservable("PlanSelector"));

            // IsNotNullOrEmpty hides the line while StatusMessage is null or "", so it takes no
            // space in the stack until a message exists.
            var statusMessage = new TextBlock
            {
                Classes = { "label-xs", "paywall-status" },
                HorizontalAlignment = HorizontalAlignment.Center,
                [!Visual.IsVisibleProperty] = new Binding("StatusMessage") { Converter = StringConverters.IsNotNullOrEmpty },
                [!TextBlock.TextProperty] = new Binding("StatusMessage"),
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            AutomationProperties.SetAutomationId(statusMessage, "PaywallStatusMessage");
            // The "fading" class is added while IsStatusFading is true and removed when it is
            // false.
            statusMessage.BindClass("fading", new Binding("IsStatusFading"), null);
            statusMessage.Bind(TextBlock.ForegroundProperty, statusMessage.GetResourceObservable("BrushGreyscale100"));

            var startTrialButton = new SolidButton
            {
                Height = 48,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                Classes = { "l", "primary" },
                [!Button.CommandProperty] = new Binding("StartFreeTrialCommand"),
                Content = "Start Free Trial"
            };
            // A fixed automation ID gives UI automation a stable handle on the button, independent
            // of its caption.
            AutomationProperties.SetAutomationId(startTrialButton, "PaywallPrimaryCta");

            // The footer also receives the whole view model through the empty binding.
            var footerActions = new ContentControl { [!ContentControl.ContentProperty] = new Binding() };
            footerActions.Bind(ContentControl.ContentTemplateProperty, footerActions.GetResourceObservable("MobileFooterActions"));

            return new StackPanel
            {
                Spacing = 16,
                Children = { planSelector, statusMessage, startTrialButton, footerActions }
            };
        }

        public static object Build_50(IServiceProvider services)
        {
            // Works like Build_48, but builds each instance with Build_51.
            return new FuncDataTemplate<PaywallViewModel>((_, _) => (Control)Build_51(services));
        }
    }
}
