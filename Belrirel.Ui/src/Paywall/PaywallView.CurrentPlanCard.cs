/*
 * Builds the paywall's current-plan card as a data template. Each CurrentPlanCardItem gets a new
 * bordered card holding a wrapping title, bound to the item's Title and coloured from a theme
 * resource, above a fixed "Current plan" chip. Style classes on the card, title and chip supply
 * the rest of its look.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private static IDataTemplate CreateCurrentPlanCardTemplate()
    {
        // Both lambda arguments are ignored, so the item reaches the card only through the
        // inherited DataContext that the Title binding reads.
        return new FuncDataTemplate<CurrentPlanCardItem>((_, _) => BuildCurrentPlanCard());
    }

    private static Control BuildCurrentPlanCard()
    {
        var card = new Border
        {
            MinHeight = 95.0,
            Margin = new Thickness(0.0, 12.0, 0.0, 0.0),
            Padding = new Thickness(16.0, 20.0, 16.0, 20.0),
            VerticalAlignment = VerticalAlignment.Stretch,
            CornerRadius = new CornerRadius(12.0, 12.0, 12.0, 12.0),
        };
        AutomationProperties.SetAutomationId(card, "PaywallCurrentPlanCard");
        card.Classes.Add("paywall-current-plan-card");

        var content = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Spacing = 4.0,
        };
        card.Child = content;

        var title = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
        };
        title.Classes.Add("h4");
        // The resource observable re-resolves the foreground whenever the resource lookup changes,
        // instead of reading the brush once.
        title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale200"));
        title.Bind(TextBlock.TextProperty, new Binding(nameof(CurrentPlanCardItem.Title)));
        content.Children.Add(title);

        // DownOnly lets the Viewbox shrink the chip to fit a narrow column but never enlarge it.
        var chipBox = new Viewbox
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            StretchDirection = StretchDirection.DownOnly,
        };
        content.Children.Add(chipBox);

        var chip = new Chip
        {
            Background = new ImmutableSolidColorBrush(788529151u),
            IsHitTestVisible = false,
            Text = "Current plan",
        };
        chip.Classes.Add("neutral");
        chip.Classes.Add("s");
        chipBox.Child = chip;

        return card;
    }
}
