/*
 * Builds in code the visual tree for one plan choice on the mobile paywall. The result is a
 * badge-decorated, clickable card whose texts, visibility and "selected" class bind to the plan
 * item in its data context. The command and the selected product come instead from the root view
 * model, which is reached through the element named "Root". Two helpers look up theme brushes from
 * resources and build those root bindings. The returned control only works where "Root" is in this
 * view's name scope and the data context exposes the bound properties.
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
    /// <summary>
    /// PaywallView
    /// </summary>
    public partial class PaywallView : UserControl
    {
        private Control BuildMobilePlanTier()
        {
            // The decorator is the returned root: the badge goes into its Badges collection, apart
            // from the button that becomes its Child.
            var tier = new BadgeDecorator
            {
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // A corner radius of 1000 is far more than half this pill's height, so its ends render
            // fully round; ZIndex 2 puts it ahead of siblings with a lower z-index.
            var badge = new Border
            {
                Padding = new Thickness(12, 4, 12, 4),
                HorizontalAlignment = HorizontalAlignment.Center,
                Background = FindBrush("BrushSuccess500"),
                CornerRadius = new CornerRadius(1000),
                ZIndex = 2
            };
            BadgeDecorator.SetPlacement(badge, BadgePlacement.TopRight);
            // Plans whose BadgeText is null or empty get no badge, rather than an empty pill.
            badge.Bind(Visual.IsVisibleProperty, new Binding("BadgeText") { Converter = StringConverters.IsNotNullOrEmpty });

            var badgeText = new TextBlock
            {
                Classes = { "caption", "small" },
                Foreground = FindBrush("BrushGreyscale050")
            };
            badgeText.Bind(TextBlock.TextProperty, new Binding("BadgeText"));
            badge.Child = badgeText;
            tier.Badges.Add(badge);

            var button = new ClearButton
            {
                Padding = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Stretch
            };
            // SelectPlanCommand belongs to the root view model, not the plan item, so it is bound
            // through "Root"; the item's ProductId travels as the parameter.
            button.Bind(Button.CommandProperty, BindToRootViewModel("SelectPlanCommand"));
            button.Bind(Button.CommandParameterProperty, new Binding("ProductId"));
            tier.Child = button;

            var card = new Border
            {
                MinHeight = 64,
                Padding = new Thickness(12),
                CornerRadius = new CornerRadius(12),
                Classes = { "paywall-plan-tier-card", "paywall-mobile-plan-tier-card" }
            };
            // The card carries the "selected" class when EqualConverter reports that this item's
            // ProductId matches the root's SelectedProductId.
            var isSelected = new MultiBinding { Converter = EqualConverter.Instance };
            isSelected.Bindings.Add(new Binding("ProductId"));
            isSelected.Bindings.Add(BindToRootViewModel("SelectedProductId"));
            card.BindClass("selected", isSelected, null);
            button.Content = card;

            // The star column takes the width left after the Auto price column, so a long title or
            // savings text is cut with an ellipsis instead of pushing the prices aside.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                ColumnSpacing = 12
            };
            card.Child = grid;

            var details = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 2
            };
            grid.Children.Add(details);

            var title = new TextBlock
            {
                Classes = { "h5" },
                Foreground = FindBrush("BrushGreyscale050"),
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            title.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
            details.Children.Add(title);

            var savings = new TextBlock
            {
                Classes = { "caption", "paywall-mobile-plan-tier-savings" },
                Foreground = FindBrush("BrushGreyscale100"),
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            // The savings line is hidden when SavingsText is null or empty.
            savings.Bind(Visual.IsVisibleProperty, new Binding("SavingsText") { Converter = StringConverters.IsNotNullOrEmpty });
            savings.Bind(TextBlock.TextProperty, new Binding("SavingsText"));
            details.Children.Add(savings);

            var prices = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 0
            };
            Grid.SetColumn(prices, 1);
            grid.Children.Add(prices);

            var originalPrice = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Classes = { "caption" },
                Foreground = FindBrush("BrushGreyscale300"),
                TextDecorations = TextDecorations.Strikethrough
            };
            // Visibility and text bind separately, so the struck-through price shows only when
            // ShowOriginalPrice is true, whatever OriginalPrice holds.
            originalPrice.Bind(Visual.IsVisibleProperty, new Binding("ShowOriginalPrice"));
            originalPrice.Bind(TextBlock.TextProperty, new Binding("OriginalPrice"));
            prices.Children.Add(originalPrice);

            var price = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Classes = { "h5" },
                Foreground = FindBrush("BrushGreyscale050")
            };
            price.Bind(TextBlock.TextProperty, new Binding("Price"));
            prices.Children.Add(price);

            return tier;
        }

        /// <summary>
        /// The "as" cast yields null when the key is missing or the resource is not a brush,
        /// leaving that property without a brush.
        /// </summary>
        private IBrush FindBrush(string key) => this.FindResource(key) as IBrush;

        /// <summary>
        /// Turns a path such as "SelectPlanCommand" into Root.DataContext.SelectPlanCommand,
        /// resolving "Root" in this control's name scope, which is held by a weak reference.
        /// </summary>
        private Binding BindToRootViewModel(string path) =>
            new Binding("DataContext." + path)
            {
                ElementName = "Root",
                NameScope = new WeakReference<INameScope>(NameScope.GetNameScope(this))
            };
    }
}
