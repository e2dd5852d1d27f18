/*
 * Builds the visual tree for one subscription tier: a card with the tier name, optional savings
 * text, price and a struck-through original price, wrapped in a button and topped by an optional
 * badge. BindTier binds controls to the item's own SubscriptionTierModel. BindRoot reaches the
 * PaywallViewModel through the DataContext of the element named "Root" in the supplied name scope.
 * The card gets the "selected" class while the tier's PriceId equals the view model's
 * SelectedPriceId, and clicking sends that PriceId to SelectTierCommand.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Shared.StripePayments.Models;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private partial class TemplateBuilders
    {
        /// <summary>
        /// Returns the BadgeDecorator as the root, with the button and card beneath it and the
        /// badge layered on top; every binding is attached before the tree is returned.
        /// </summary>
        public static object Build_38(IServiceProvider serviceProvider)
        {
            // The cast yields null when the provider has no INameScope service, and the
            // null-conditional Register call below then does nothing.
            var nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope;

            var badge = new Border
            {
                Padding = new Thickness(12d, 4d, 12d, 4d),
                HorizontalAlignment = HorizontalAlignment.Center,
                CornerRadius = new CornerRadius(100d),
                ZIndex = 1,
            };
            BadgeDecorator.SetPlacement(badge, BadgePlacement.TopCenter);
            SetStaticResource(badge, Border.BackgroundProperty, "BrushSuccess500", serviceProvider);
            // Visibility and text both come from BadgeText, so a null or empty value hides the
            // whole pill instead of showing an empty one.
            badge.Bind(Visual.IsVisibleProperty, BindTier("BadgeText", tier => tier.BadgeText, StringConverters.IsNotNullOrEmpty));

            var badgeText = new TextBlock();
            badgeText.Classes.Add("caption");
            badgeText.Classes.Add("small");
            SetStaticResource(badgeText, TextBlock.ForegroundProperty, "BrushGreyscale050", serviceProvider);
            badgeText.Bind(TextBlock.TextProperty, BindTier("BadgeText", tier => tier.BadgeText));
            badge.Child = badgeText;

            var nameText = new TextBlock();
            nameText.Classes.Add("h5");
            SetStaticResource(nameText, TextBlock.ForegroundProperty, "BrushGreyscale050", serviceProvider);
            nameText.Bind(TextBlock.TextProperty, BindTier("Name", tier => tier.Name));

            var savingsText = new TextBlock { Name = "SavingsDescriptionText" };
            // Registering the name lets the name scope resolve this TextBlock by name, in addition
            // to setting its Name property.
            nameScope?.Register("SavingsDescriptionText", savingsText);
            savingsText.Classes.Add("caption");
            SetStaticResource(savingsText, TextBlock.ForegroundProperty, "BrushGreyscale100", serviceProvider);
            savingsText.Bind(Visual.IsVisibleProperty, BindTier("SavingsDescription", tier => tier.SavingsDescription, StringConverters.IsNotNullOrEmpty));
            savingsText.Bind(TextBlock.TextProperty, BindTier("SavingsDescription", tier => tier.SavingsDescription));

            var namePanel = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 0d,
                Children = { nameText, savingsText },
            };

            var originalPriceText = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                TextDecorations = TextDecorations.Strikethrough,
            };
            originalPriceText.Classes.Add("caption");
            SetStaticResource(originalPriceText, TextBlock.ForegroundProperty, "BrushGreyscale300", serviceProvider);
            // Only HasDiscount controls visibility; OriginalPrice is bound either way, so the text
            // is ready whenever the flag turns true.
            originalPriceText.Bind(Visual.IsVisibleProperty, BindTier("HasDiscount", tier => tier.HasDiscount));
            originalPriceText.Bind(TextBlock.TextProperty, BindTier("OriginalPrice", tier => tier.OriginalPrice));

            var priceText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Right };
            priceText.Classes.Add("h5");
            SetStaticResource(priceText, TextBlock.ForegroundProperty, "BrushGreyscale050", serviceProvider);
            priceText.Bind(TextBlock.TextProperty, BindTier("Price", tier => tier.Price));

            var pricePanel = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 0d,
                Children = { originalPriceText, priceText },
            };
            // The name panel stays in star column 0 and takes the remaining width, while the price
            // panel sizes to its content in Auto column 1, 16 units apart.
            Grid.SetColumn(pricePanel, 1);

            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                ColumnSpacing = 16d,
                Children = { namePanel, pricePanel },
            };

            var card = new Border
            {
                MinHeight = 64d,
                Padding = new Thickness(16d),
                CornerRadius = new CornerRadius(12d),
                Child = grid,
            };
            card.Classes.Add("paywall-plan-tier-card");
            // EqualConverter receives the tier's PriceId and the view model's SelectedPriceId. The
            // result is re-evaluated when either one changes, so a change to SelectedPriceId moves
            // the class between cards.
            var isSelected = new MultiBinding
            {
                Converter = EqualConverter.Instance,
                Bindings =
                {
                    BindTier("PriceId", tier => tier.PriceId),
                    BindRoot(nameScope, "SelectedPriceId", viewModel => viewModel.SelectedPriceId),
                },
            };
            card.BindClass("selected", isSelected, null);

            var button = new ClearButton
            {
                Padding = new Thickness(0d),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Content = card,
            };
            // The command comes from the page view model and not from the tier, and the parameter
            // tells it which PriceId was clicked.
            button.Bind(Button.CommandProperty, BindRoot(nameScope, "SelectTierCommand", viewModel => viewModel.SelectTierCommand));
            button.Bind(Button.CommandParameterProperty, BindTier("PriceId", tier => tier.PriceId));

            var decorator = new BadgeDecorator { HorizontalAlignment = HorizontalAlignment.Stretch };
            // The badge's TopCenter placement and ZIndex 1 were set earlier. The ZIndex puts it
            // ahead of siblings that keep the default of 0.
            decorator.Badges.Add(badge);
            decorator.Child = button;
            return decorator;
        }

        /// <summary>
        /// Wraps the getter in a read-only ClrPropertyInfo, because the setter is null, and builds
        /// a one-step path over the item's data context. The INPC accessor updates the target only
        /// when PropertyChanged is raised with this exact name. A null converter passes the raw
        /// value through.
        /// </summary>
        private static BindingBase BindTier<T>(string name, Func<SubscriptionTierModel, T> getter, IValueConverter converter = null)
        {
            var property = new ClrPropertyInfo(name, source => getter((SubscriptionTierModel)source), null, typeof(T));
            var path = new CompiledBindingPathBuilder()
                .Property<SubscriptionTierModel, T>(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false)
                .Build();
            return new CompiledBindingExtension(path) { Converter = converter };
        }

        /// <summary>
        /// The path goes from element "Root" to its DataContext and is cast to PaywallViewModel
        /// before the property is read. The DataContext is read through an Avalonia property
        /// accessor, so replacing it re-evaluates the binding.
        /// </summary>
        private static BindingBase BindRoot<T>(INameScope nameScope, string name, Func<PaywallViewModel, T> getter)
        {
            var property = new ClrPropertyInfo(name, source => getter((PaywallViewModel)source), null, typeof(T));
            var path = new CompiledBindingPathBuilder()
                .ElementName(nameScope, "Root")
                .Property(StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                .TypeCast<PaywallViewModel>()
                .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build();
            return new CompiledBindingExtension(path);
        }

        private static void SetStaticResource(AvaloniaObject target, AvaloniaProperty property, string key, IServiceProvider serviceProvider)
        {
            // StaticResourceExtension resolves the brush once, when the tree is built, and stores
            // it as a local value, so later changes to that resource are not picked up.
            target.SetValue(property, new StaticResourceExtension(key).ProvideValue(serviceProvider));
        }
    }
}
