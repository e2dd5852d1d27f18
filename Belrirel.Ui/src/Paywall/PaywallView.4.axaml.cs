/*
 * Builds, in code, parts of the paywall's visual tree: a locked-content notice, an unlock button
 * and its data template, the item theme for carousel navigation dots, and a wrapper template for
 * the whole paywall. Every element gets its text and command through bindings on its inherited
 * DataContext, so the callers must set a data context that exposes the bound names. Brushes are
 * read once from application resources through FindThemeResource. The dot theme and the dot
 * template work as a pair: styles in the theme look up the Border that the template registers
 * under the name Container.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    private partial class LayoutBuilder
    {
        /// <summary>
        /// Returns null when no Application is running; the "as IBrush" casts below turn any result
        /// that is not a brush into null. Each value is read once, so a theme change after building
        /// is not picked up.
        /// </summary>
        private static object? FindThemeResource(string key) => Application.Current?.FindResource(key);

        /// <summary>
        /// Caller supplies the name scope so that the description TextBlock can be found later by
        /// its name.
        /// </summary>
        public static Control BuildGateNotice(INameScope nameScope)
        {
            Panel panel = new()
            {
                MinHeight = 136.0
            };
            // Gives UI automation a fixed id for this notice, independent of its bound text.
            AutomationProperties.SetAutomationId(panel, "PaywallGateNotice");

            // Dashed, rounded card behind the content, drawn as the panel's first child so the
            // stack added next renders on top of it.
            Rectangle outline = new()
            {
                Margin = new Thickness(1.0, 1.0, 1.0, 1.0),
                Fill = FindThemeResource("BrushGreyscale900") as IBrush,
                RadiusX = 12.0,
                RadiusY = 12.0,
                Stroke = FindThemeResource("BrushGreyscale600") as IBrush,
                StrokeDashArray = new AvaloniaList<double> { 3.0, 2.0 },
                StrokeThickness = 2.0
            };
            panel.Children.Add(outline);

            // Centered in both directions inside the panel, which has a 136 minimum height, so
            // short text stays vertically centered.
            StackPanel stack = new()
            {
                Margin = new Thickness(16.0, 0.0, 16.0, 0.0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 8.0
            };
            panel.Children.Add(stack);

            Border iconContainer = new()
            {
                Width = 36.0,
                Height = 36.0,
                HorizontalAlignment = HorizontalAlignment.Center,
                Background = FindThemeResource("BrushGreyscale700") as IBrush,
                CornerRadius = new CornerRadius(18.0, 18.0, 18.0, 18.0)
            };
            stack.Children.Add(iconContainer);

            // The constructor receives the assembly's base URI, while Path uses an absolute avares
            // URI to the icon in the theme assembly.
            Avalonia.Svg.Skia.Svg lockIcon = new(new Uri("avares://Belrirel.Ui/"))
            {
                Width = 18.0,
                Height = 18.0,
                Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/interface-lock.svg"
            };
            iconContainer.Child = lockIcon;

            TextBlock titleText = new()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Foreground = FindThemeResource("BrushGreyscale050") as IBrush,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            titleText.Classes.Add("h5");
            // Binding("GateNoticeTitle") resolves against the DataContext inherited from wherever
            // the panel is placed.
            titleText.Bind(TextBlock.TextProperty, new Binding("GateNoticeTitle"));
            stack.Children.Add(titleText);

            TextBlock descriptionText = new()
            {
                Name = "GateNoticeDescription",
                HorizontalAlignment = HorizontalAlignment.Center,
                Foreground = FindThemeResource("BrushGreyscale100") as IBrush,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap
            };
            // Setting Name alone does not add the control to a scope, so it is registered
            // explicitly here.
            nameScope.Register("GateNoticeDescription", descriptionText);
            descriptionText.Classes.Add("label-s");
            descriptionText.Bind(TextBlock.TextProperty, new Binding("GateNoticeDescription"));
            stack.Children.Add(descriptionText);

            return panel;
        }

        public static IDataTemplate BuildUnlockButtonTemplate()
        {
            // Only matches PaywallViewModel data; the lambda ignores the item, and the button
            // reaches the model through its inherited DataContext.
            return new FuncDataTemplate<PaywallViewModel>((viewModel, nameScope) => BuildUnlockButton());
        }

        public static Control BuildUnlockButton()
        {
            SolidButton button = new()
            {
                Height = 48.0,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center
            };
            AutomationProperties.SetAutomationId(button, "PaywallGateUnlockCta");
            button.Classes.Add("l");
            button.Classes.Add("primary");
            button.Bind(Button.CommandProperty, new Binding("UnlockCommand"));
            // The command receives the product id of the currently selected offer and re-evaluates
            // whenever SelectedOffer changes.
            button.Bind(Button.CommandParameterProperty, new Binding("SelectedOffer.ProductId"));
            button.Bind(ContentControl.ContentProperty, new Binding("UnlockButtonText"));
            return button;
        }

        public static ControlTheme BuildCarouselNavDotTheme()
        {
            // Applied to ListBoxItem so that each carousel item renders as a single dot, replacing
            // the default item template.
            ControlTheme carouselNavDotTheme = new()
            {
                TargetType = typeof(ListBoxItem)
            };
            carouselNavDotTheme.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty,
                Value = new Thickness(0.0, 0.0, 0.0, 0.0)
            });
            carouselNavDotTheme.Add(new Setter
            {
                Property = TemplatedControl.BackgroundProperty,
                Value = new ImmutableSolidColorBrush(16777215u)
            });
            // Each templated item gets its own Border built by BuildCarouselNavDot and registered
            // in that item's template name scope.
            carouselNavDotTheme.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty,
                Value = new FuncControlTemplate<ListBoxItem>((item, nameScope) => BuildCarouselNavDot(nameScope))
            });

            // The selector reads as "^:pointerover /template/ Border#Container", reaching into the
            // template for the Border registered under Container.
            Style pointerOverStyle = new()
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting((Selector?)null), ":pointerover")),
                    typeof(Border)), "Container")
            };
            pointerOverStyle.Add(new Setter
            {
                Property = Border.BackgroundProperty,
                Value = FindThemeResource("BrushGreyscale300")
            });
            carouselNavDotTheme.Add(pointerOverStyle);

            Style selectedStyle = new()
            {
                Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting((Selector?)null), ":selected")),
                    typeof(Border)), "Container")
            };
            // Selected dots widen from 12 to 24 while keeping a height of 12, which turns the
            // circle into a pill.
            selectedStyle.Add(new Setter
            {
                Property = Layoutable.WidthProperty,
                Value = 24.0
            });
            selectedStyle.Add(new Setter
            {
                Property = Border.BackgroundProperty,
                Value = FindThemeResource("BrushPurple500")
            });
            carouselNavDotTheme.Add(selectedStyle);

            return carouselNavDotTheme;
        }

        public static Control BuildCarouselNavDot(INameScope nameScope)
        {
            Border container = new()
            {
                Name = "Container"
            };
            nameScope.Register("Container", container);
            // Template priority lets the :pointerover and :selected style setters override these
            // values; a plain local value would outrank them and block the state styles.
            container.SetValue(Layoutable.WidthProperty, 12.0, BindingPriority.Template);
            container.SetValue(Layoutable.HeightProperty, 12.0, BindingPriority.Template);
            container.SetValue(Border.BackgroundProperty, FindThemeResource("BrushGreyscale600"), BindingPriority.Template);
            // A radius of 100 is larger than half the 12 size, so the corners clamp to a full
            // circle, and to rounded ends once the dot widens to 24.
            container.SetValue(Border.CornerRadiusProperty, new CornerRadius(100.0, 100.0, 100.0, 100.0), BindingPriority.Template);
            return container;
        }

        public static IDataTemplate BuildPaywallTemplate()
        {
            // Builds the content from the name scope alone; the view model is not passed in.
            return new FuncDataTemplate<PaywallViewModel>((viewModel, nameScope) => BuildPaywallTemplateContent(nameScope));
        }
    }
}
