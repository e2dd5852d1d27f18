/*
 * Builds, in code, one selectable plan card for a paywall list item: a BadgeDecorator wraps a
 * ClearButton whose content is a styled Border holding the title, disclaimer and price row. Most
 * bindings use no explicit source, so they resolve against the DataContext the card inherits, such
 * as Product, DisplayName and ThemedPrice. The button command and the IsYearly flag come instead
 * from the element named "Root", found through the view's name scope. Brushes are looked up once
 * at build time through FindPlanCardBrush.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall
{
    public partial class PaywallView : UserControl
    {
        private Control BuildFreeTrialVariantCPlanCard()
        {
            // The scope is captured once and shared by both Root bindings; a weak reference is
            // what Binding.NameScope takes, so the card does not hold the scope alive.
            var rootScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this));

            var decorator = new BadgeDecorator
            {
                Margin = new Thickness(0, 12, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            // A 1000 corner radius exceeds half of any realistic badge height, so the badge
            // renders as a pill; ZIndex 2 draws it above the card it overlaps.
            var badge = new Border
            {
                Padding = new Thickness(12, 4, 12, 4),
                HorizontalAlignment = HorizontalAlignment.Center,
                Background = FindPlanCardBrush("BrushSuccess500"),
                CornerRadius = new CornerRadius(1000, 1000, 1000, 1000),
                ZIndex = 2
            };
            BadgeDecorator.SetPlacement(badge, BadgePlacement.BottomCenter);
            // The badge hides whenever NIntroDurationText is null or empty, so no empty pill shows
            // for plans without that text.
            badge.Bind(Visual.IsVisibleProperty, new Binding("NIntroDurationText")
            {
                Converter = StringConverters.IsNotNullOrEmpty
            });
            decorator.Badges.Add(badge);

            var badgeText = new TextBlock
            {
                Classes = { "caption", "small" },
                Foreground = FindPlanCardBrush("BrushGreyscale050")
            };
            badgeText.Bind(TextBlock.TextProperty, new Binding("NIntroDurationText"));
            badge.Child = badgeText;

            // Zero padding and stretch alignment let the card fill the whole button, so every part
            // of the card is clickable.
            var button = new ClearButton
            {
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };
            // The command is read from Root's DataContext.Instance rather than from the item,
            // while the parameter below is the item's own Product.
            button.Bind(Button.CommandProperty, new Binding("DataContext.Instance")
            {
                ElementName = "Root",
                NameScope = rootScope
            });
            button.Bind(Button.CommandParameterProperty, new Binding("Product"));
            decorator.Child = button;

            var card = new Border
            {
                MinHeight = 95,
                Padding = new Thickness(16, 20, 16, 20),
                CornerRadius = new CornerRadius(12, 12, 12, 12),
                Classes = { "paywall-mobile-free-trial-variant-c-card" }
            };
            // Both values feed EqualConverter.Instance, and its result toggles the "selected"
            // class on the card, so the styled selection state follows the Root view model.
            var selectedBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)EqualConverter.Instance,
                Bindings =
                {
                    new Binding("Product"),
                    new Binding("DataContext.IsYearly")
                    {
                        ElementName = "Root",
                        NameScope = rootScope
                    }
                }
            };
            // The third argument is BindClass's anchor, passed as null here.
            card.BindClass("selected", selectedBinding, null!);
            button.Content = card;

            var content = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 4
            };
            card.Child = content;

            var title = new TextBlock
            {
                Classes = { "h4" },
                Foreground = FindPlanCardBrush("BrushGreyscale050"),
                TextWrapping = TextWrapping.Wrap
            };
            title.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
            content.Children.Add(title);

            var disclaimer = new TextBlock
            {
                Classes = { "label-xs", "paywall-mobile-free-trial-variant-c-description" },
                TextWrapping = TextWrapping.Wrap
            };
            // The disclaimer collapses when IntroDisclaimerText is null or empty, so the
            // StackPanel's 4-pixel spacing does not add a gap for a missing line.
            disclaimer.Bind(Visual.IsVisibleProperty, new Binding("IntroDisclaimerText")
            {
                Converter = StringConverters.IsNotNullOrEmpty
            });
            disclaimer.Bind(TextBlock.TextProperty, new Binding("IntroDisclaimerText"));
            content.Children.Add(disclaimer);

            // DownOnly lets the Viewbox shrink the price row to fit a narrow card but never scale
            // it above its natural size.
            var priceBox = new Viewbox
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                StretchDirection = StretchDirection.DownOnly
            };
            content.Children.Add(priceBox);

            var priceRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 6
            };
            priceBox.Child = priceRow;

            var comparePrice = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Classes = { "label-xs", "paywall-mobile-free-trial-variant-c-description" },
                TextDecorations = TextDecorations.Strikethrough
            };
            // The struck-through compare price is shown only when HasPriceCompare is true,
            // independent of whether PriceCompare has text.
            comparePrice.Bind(Visual.IsVisibleProperty, new Binding("HasPriceCompare"));
            comparePrice.Bind(TextBlock.TextProperty, new Binding("PriceCompare"));
            priceRow.Children.Add(comparePrice);

            var price = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Classes = { "label-xs", "paywall-mobile-free-trial-variant-c-description" }
            };
            price.Bind(TextBlock.TextProperty, new Binding("ThemedPrice"));
            priceRow.Children.Add(price);

            return decorator;
        }

        /// <summary>
        /// Returns null when the key is not found or the resource is not a brush, leaving the
        /// Background or Foreground unset.
        /// </summary>
        private IBrush? FindPlanCardBrush(string key)
        {
            return this.FindResource(key) as IBrush;
        }
    }
}
