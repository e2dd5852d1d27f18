/*
 * Builds parts of the paywall in code instead of markup: a footer stack with a themed divider and
 * a restore-purchases link, and card controls whose look comes from resource templates looked up
 * by key. Every piece binds to the inherited data context, so a card or footer shows whatever
 * object the surrounding view supplies.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private static partial class TemplateBuilder
    {
        public static Control BuildCurrentPlanPeriodCard() => BuildTemplatedContent("MobileCurrentPlanPeriodCard");

        public static Control BuildPlanPeriodCard() => BuildTemplatedContent("MobilePlanPeriodCard");

        public static IDataTemplate BuildPaywallTemplate() =>
            new FuncDataTemplate<PaywallViewModel>((_, _) => BuildFooterPanel());

        public static Control BuildFooterPanel()
        {
            var divider = new Border
            {
                Height = 1,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            // The brush comes from a resource observable, so the one-pixel divider follows theme
            // changes.
            divider.Bind(Border.BackgroundProperty, divider.GetResourceObservable("BrushGreyscale700"));

            var restoreLink = new Link
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Content = "Restore Purchases",
            };
            restoreLink.Classes.Add("neutral");
            restoreLink.Classes.Add("s");
            // Both paths resolve against the view model inherited as data context.
            restoreLink.Bind(Button.CommandProperty, new Binding("RestorePurchasesCommand"));
            restoreLink.Bind(InputElement.IsEnabledProperty, new Binding("CanRestorePurchases"));

            var actions = new StackPanel { Spacing = 16 };
            actions.Children.Add(divider);
            actions.Children.Add(restoreLink);

            var root = new StackPanel { Spacing = 16 };
            // The templated footer sits above the divider and link.
            root.Children.Add(BuildTemplatedContent("Footer"));
            root.Children.Add(actions);
            return root;
        }

        public static IDataTemplate BuildPlanProductTemplate() =>
            new FuncDataTemplate<MobilePlanProductDisplay>((_, _) => (Control)Build_61());

        private static ContentControl BuildTemplatedContent(string templateKey)
        {
            var contentControl = new ContentControl();
            // An empty binding passes the whole data context as content, so the keyed template
            // receives the same object.
            contentControl.Bind(ContentControl.ContentProperty, new Binding());
            // Tracks the resource, so the template updates if the keyed resource changes.
            contentControl.Bind(ContentControl.ContentTemplateProperty, contentControl.GetResourceObservable(templateKey));
            return contentControl;
        }
    }
}
