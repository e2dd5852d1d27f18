/*
 * Builds the sale variant of the paywall layout in code as a two-row grid. The top row holds the
 * slide copy and the bottom row stacks the plan selector, sale headline and countdown, status
 * message, gate notice, call-to-action buttons, sale terms and footer. The slide items come from
 * the element named "Root", while every other binding reads the inherited data context. Each
 * optional piece is shown or hidden by a boolean or a non-empty string on that context.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.Profile;
using Belrirel.Ui.Features.Shared.Desktop;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    /// <summary>
    /// Creates a new, unattached control tree on each call. Brushes and templates are looked up
    /// with FindResource and cast with `as`, so a missing or wrongly typed resource yields null
    /// instead of throwing.
    /// </summary>
    private Control BuildSaleLayout()
    {
        // The "*" row takes all height left after the "Auto" row has measured its content. The
        // slides therefore fill the space above, and the stacked content stays at its natural
        // height at the bottom.
        var root = new Grid
        {
            Margin = new Thickness(24D, 78D, 24D, 24D),
            RowDefinitions = new RowDefinitions("*,Auto"),
            RowSpacing = 40D,
        };

        // The items source uses ElementName, so it resolves "Slides" on the named element rather
        // than on the data context. The selected index still follows SelectedSlideIndex on the
        // data context.
        var slides = new SlideCopyPresenter
        {
            VerticalAlignment = VerticalAlignment.Top,
            [!ItemsControl.ItemsSourceProperty] = new Binding("Slides") { ElementName = "Root" },
            [!SlideCopyPresenter.SelectedIndexProperty] = new Binding("SelectedSlideIndex"),
            ItemTemplate = this.FindResource("DesktopSlideCopy") as IDataTemplate,
        };
        Grid.SetRow(slides, 0);
        root.Children.Add(slides);

        var content = new StackPanel
        {
            Spacing = 16D,
        };
        Grid.SetRow(content, 1);
        root.Children.Add(content);

        // A Binding with no path passes the whole data context as content, so the "PlanSelector"
        // template receives the full view model rather than one property. The gate notice, unlock
        // CTA and footer below use the same pattern.
        content.Children.Add(new ContentControl
        {
            [!ContentControl.ContentProperty] = new Binding(),
            ContentTemplate = this.FindResource("PlanSelector") as IDataTemplate,
        });

        // When IsSaleActive is false this panel hides both the headline and the countdown,
        // whatever their own bindings say. The countdown also needs a non-empty SaleCountdown, and
        // StringFormat renders a value such as "3 days" as "Ends in 3 days".
        content.Children.Add(new StackPanel
        {
            Spacing = 4D,
            [!Visual.IsVisibleProperty] = new Binding("IsSaleActive"),
            Children =
            {
                new TextBlock
                {
                    [AutomationProperties.AutomationIdProperty] = "PaywallSaleHeadline",
                    Classes = { "h4" },
                    Foreground = this.FindResource("BrushGreyscale050") as IBrush,
                    [!TextBlock.TextProperty] = new Binding("SaleHeadline"),
                    TextWrapping = TextWrapping.Wrap,
                },
                new TextBlock
                {
                    [AutomationProperties.AutomationIdProperty] = "PaywallSaleCountdown",
                    Classes = { "label-s" },
                    Foreground = this.FindResource("BrushGreyscale100") as IBrush,
                    [!Visual.IsVisibleProperty] = new Binding("SaleCountdown")
                    {
                        Converter = StringConverters.IsNotNullOrEmpty,
                    },
                    [!TextBlock.TextProperty] = new Binding("SaleCountdown")
                    {
                        StringFormat = "Ends in {0}",
                    },
                },
            },
        });

        var statusMessage = new TextBlock
        {
            [AutomationProperties.AutomationIdProperty] = "PaywallStatusMessage",
            Classes = { "label-xs", "paywall-status" },
            Foreground = this.FindResource("BrushGreyscale100") as IBrush,
            HorizontalAlignment = HorizontalAlignment.Center,
            [!Visual.IsVisibleProperty] = new Binding("StatusMessage")
            {
                Converter = StringConverters.IsNotNullOrEmpty,
            },
            [!TextBlock.TextProperty] = new Binding("StatusMessage"),
            TextAlignment = TextAlignment.Center,
            TextWrapping = TextWrapping.Wrap,
        };
        // The "fading" class is added while IsStatusFading is true and removed when it is false.
        // This is independent of the visibility binding, which hides the message once
        // StatusMessage is null or empty.
        statusMessage.BindClass("fading", new Binding("IsStatusFading"), null);
        content.Children.Add(statusMessage);

        content.Children.Add(new ContentControl
        {
            [!ContentControl.ContentProperty] = new Binding(),
            ContentTemplate = this.FindResource("GateNotice") as IDataTemplate,
            [!Visual.IsVisibleProperty] = new Binding("IsGateActive"),
        });

        // The "!" prefix negates the bound value, so this button shows only when IsDesktopGate is
        // false. Its label passes through the "DesktopCtaLabel" template.
        content.Children.Add(new SolidButton
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            [AutomationProperties.AutomationIdProperty] = "PaywallPrimaryCta",
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Classes = { "l", "primary" },
            Padding = new Thickness(24D, 12D, 24D, 12D),
            [!Button.CommandProperty] = new Binding("PrimaryCtaCommand"),
            [!ContentControl.ContentProperty] = new Binding("PrimaryCtaLabel"),
            ContentTemplate = this.FindResource("DesktopCtaLabel") as IDataTemplate,
            [!Visual.IsVisibleProperty] = new Binding("!IsDesktopGate"),
        });

        // Visibility follows IsGateActive, a different property from the one that hides the
        // primary button, so nothing here keeps the two buttons from showing together.
        content.Children.Add(new ContentControl
        {
            [!ContentControl.ContentProperty] = new Binding(),
            ContentTemplate = this.FindResource("DesktopGateUnlockCta") as IDataTemplate,
            [!Visual.IsVisibleProperty] = new Binding("IsGateActive"),
        });

        content.Children.Add(new TextBlock
        {
            [AutomationProperties.AutomationIdProperty] = "PaywallSaleTerms",
            Classes = { "label-xs" },
            Foreground = this.FindResource("BrushGreyscale200") as IBrush,
            [!Visual.IsVisibleProperty] = new Binding("ShowSaleTerms"),
            [!TextBlock.TextProperty] = new Binding("SaleTerms"),
            TextWrapping = TextWrapping.Wrap,
        });

        // Has no visibility binding, so the footer is shown in every state.
        content.Children.Add(new ContentControl
        {
            [!ContentControl.ContentProperty] = new Binding(),
            ContentTemplate = this.FindResource("Footer") as IDataTemplate,
        });

        return root;
    }
}
