/*
 * Builds the visual tree for an action-row control template in code: a bordered three-column grid
 * holding an icon tile, a stack with the title, badge and description, and a trailing chevron.
 * Each named part gets a Name and is registered in the supplied name scope, so the templated
 * control can find it after the template is applied. Padding, border, background, corner radius,
 * icon path and texts come from template bindings to the templated control. Shadow and most
 * brushes follow theme resources through resource observables. Values set with
 * BindingPriority.Template are outranked by local values on these parts.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Layout;
using Avalonia.Input;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        /// <summary>
        /// Creates a fresh tree on each call and returns its root without attaching it anywhere;
        /// the caller supplies the services passed to the SVG controls and the scope that receives
        /// the part names.
        /// </summary>
        private Control BuildActionRowTemplate(IServiceProvider services, INameScope scope)
        {
            var root = new Border();
            root[!Decorator.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            root[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            root[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            root[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            // The Elevation3 lookup starts at the root, so the shadow resolves once the tree is
            // attached and updates if that resource changes.
            root.Bind(Border.BoxShadowProperty, root.GetResourceObservable("Elevation3"), BindingPriority.Template);
            root[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

            var layout = new Grid();
            root.Child = layout;
            layout.Name = "PART_Layout";
            scope.Register("PART_Layout", layout);
            // The icon column and the chevron column size to their content, and the text column
            // takes what remains. For example, with 300 of content width, 40 for the icon, 20 for
            // the chevron and two 16 gaps, the text gets 208.
            layout.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
            };
            layout.SetValue(Grid.ColumnSpacingProperty, 16d, BindingPriority.Template);

            // No Grid.Column is set, so the tile stays in column 0.
            var iconBox = new Border();
            layout.Children.Add(iconBox);
            iconBox.Name = "PART_IconBox";
            scope.Register("PART_IconBox", iconBox);
            iconBox.SetValue(Layoutable.WidthProperty, 40d, BindingPriority.Template);
            iconBox.SetValue(Layoutable.HeightProperty, 40d, BindingPriority.Template);
            // Unlike the observable bindings, this brush is read once from the theme at build
            // time. If the resource is missing, the background stays unset; if it is not an
            // IBrush, null is stored.
            if (TryGetResource("BrushActionCardSurface", null, out var surface))
            {
                iconBox.SetValue(Border.BackgroundProperty, surface as IBrush, BindingPriority.Template);
            }
            iconBox.SetValue(Border.CornerRadiusProperty, new CornerRadius(12), BindingPriority.Template);

            var icon = new Avalonia.Svg.Skia.Svg(services);
            iconBox.Child = icon;
            icon.Name = "PART_Icon";
            scope.Register("PART_Icon", icon);
            // The 20×20 icon sits inside the 40×40 tile, leaving 10 on each side.
            icon.SetValue(Layoutable.WidthProperty, 20d, BindingPriority.Template);
            icon.SetValue(Layoutable.HeightProperty, 20d, BindingPriority.Template);
            icon[!Avalonia.Svg.Skia.Svg.PathProperty] = new TemplateBinding(ActionRow.IconSourceProperty);

            var textStack = new StackPanel();
            layout.Children.Add(textStack);
            textStack.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            textStack.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            textStack.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);

            // A WrapPanel lets the badge move below the title when the row is narrow, with 4
            // between the wrapped lines.
            var titleRow = new WrapPanel();
            textStack.Children.Add(titleRow);
            titleRow.Name = "PART_TitleRow";
            scope.Register("PART_TitleRow", titleRow);
            titleRow.SetValue(WrapPanel.ItemSpacingProperty, 8d, BindingPriority.Template);
            titleRow.SetValue(WrapPanel.LineSpacingProperty, 4d, BindingPriority.Template);

            var title = new TextBlock();
            titleRow.Children.Add(title);
            title.Classes.Add("h5");
            title.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"), BindingPriority.Template);
            title[!TextBlock.TextProperty] = new TemplateBinding(ActionRow.TitleProperty);

            var badge = new ContentPresenter();
            titleRow.Children.Add(badge);
            badge.Name = "PART_Badge";
            scope.Register("PART_Badge", badge);
            badge.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            badge[!ContentPresenter.ContentProperty] = new TemplateBinding(ActionRow.BadgeProperty);
            // When Badge is null, the presenter is hidden, so an empty badge takes no room beside
            // the title.
            badge[!Visual.IsVisibleProperty] = new TemplateBinding(ActionRow.BadgeProperty) { Converter = ObjectConverters.IsNotNull };

            var description = new TextBlock();
            textStack.Children.Add(description);
            description.Classes.Add("body-small");
            description.Bind(TextBlock.ForegroundProperty, description.GetResourceObservable("BrushGreyscale200"), BindingPriority.Template);
            description[!TextBlock.TextProperty] = new TemplateBinding(ActionRow.DescriptionProperty);
            // Wrapping keeps long descriptions within the star column instead of pushing the
            // chevron out.
            description.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);

            var chevron = new SingleToneSvg(services);
            layout.Children.Add(chevron);
            chevron.Name = "PART_Chevron";
            scope.Register("PART_Chevron", chevron);
            chevron.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            chevron.SetValue(Layoutable.WidthProperty, 20d, BindingPriority.Template);
            chevron.SetValue(Layoutable.HeightProperty, 20d, BindingPriority.Template);
            // The chevron's path is a fixed asset, not bound to the control, while its stroke
            // follows the same greyscale brush as the description.
            chevron.SetValue(StyledSvg.PathProperty, "avares://Belrirel.AvaloniaTheme/Assets/Icons/chevron-right.svg", BindingPriority.Template);
            chevron.Bind(SingleToneSvg.StrokeProperty, chevron.GetResourceObservable("BrushGreyscale200"), BindingPriority.Template);

            return root;
        }
    }
}
