/*
 * Builds two pieces of a theme from a service provider. Build_260 builds a tab item's visual tree:
 * a bordered dock panel with a hidden underline strip along the bottom and a horizontal row of
 * leading, header and trailing presenters. Each named part is registered in the context's name
 * scope, and its look is bound to the templated control's properties. Build_261 makes a
 * SolidColorBrush whose Color is looked up as a static resource while the brush is pushed as the
 * current parent.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme
{
    partial class d
    {
        /// <summary>
        /// Returns the outer border as the template root. Each part's Name matches the key it is
        /// registered under, so lookups by its PART_ name find it.
        /// </summary>
        public static object Build_260(IServiceProvider sp)
        {
            var context = DesignTheme.CreateContext(sp);
            var nameScope = context.AvaloniaNameScope;

            var border = new Border { Name = "PART_Border" };
            nameScope.Register("PART_Border", border);
            // TemplateBinding ties the frame's padding, background, border brush, thickness and
            // corner radius to the templated control, so setting those on the control restyles
            // this border.
            border.Bind(Decorator.PaddingProperty, (IBinding)new TemplateBinding(TemplatedControl.PaddingProperty));
            border.Bind(Border.BackgroundProperty, (IBinding)new TemplateBinding(TemplatedControl.BackgroundProperty));
            border.Bind(Border.BorderBrushProperty, (IBinding)new TemplateBinding(TemplatedControl.BorderBrushProperty));
            border.Bind(Border.BorderThicknessProperty, (IBinding)new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            border.Bind(Border.CornerRadiusProperty, (IBinding)new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            var dockPanel = new DockPanel();
            border.Child = dockPanel;

            var underline = new Border { Name = "PART_Underline" };
            // The underline is added before the content panel. DockPanel by default stretches its
            // last child over the space left, so this order leaves the underline docked at the
            // bottom and the row filling the rest.
            dockPanel.Children.Add(underline);
            nameScope.Register("PART_Underline", underline);
            // The underline is 2 high with a 4 gap above it, and its corner radius of 1 is half
            // its height. Opacity 0 keeps it invisible until a value of higher priority replaces
            // it.
            underline.SetValue(Layoutable.HeightProperty, 2d, BindingPriority.Template);
            underline.SetValue(Layoutable.MarginProperty, new Thickness(0d, 4d, 0d, 0d), BindingPriority.Template);
            underline.SetValue(Border.CornerRadiusProperty, new CornerRadius(1d, 1d, 1d, 1d), BindingPriority.Template);
            underline.SetValue(DockPanel.DockProperty, Dock.Bottom, BindingPriority.Template);
            underline.SetValue(Visual.OpacityProperty, 0d, BindingPriority.Template);

            var contentPanel = new StackPanel { Name = "PART_ContentPanel" };
            dockPanel.Children.Add(contentPanel);
            nameScope.Register("PART_ContentPanel", contentPanel);
            contentPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            // Visible presenters in the row are set 6 apart.
            contentPanel.SetValue(StackPanel.SpacingProperty, 6d, BindingPriority.Template);

            var leadingPresenter = new ContentPresenter { Name = "PART_LeadingPresenter" };
            contentPanel.Children.Add(leadingPresenter);
            nameScope.Register("PART_LeadingPresenter", leadingPresenter);
            leadingPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            leadingPresenter.Bind(ContentPresenter.ContentProperty, (IBinding)new TemplateBinding(BelrirelTabItem.LeadingProperty));
            // The IsNotNull converter hides the leading presenter while Leading is null, so an
            // absent icon takes no layout space.
            leadingPresenter.Bind(Visual.IsVisibleProperty, (IBinding)new TemplateBinding(BelrirelTabItem.LeadingProperty) { Converter = ObjectConverters.IsNotNull });

            var headerPresenter = new ContentPresenter { Name = "PART_HeaderPresenter" };
            contentPanel.Children.Add(headerPresenter);
            nameScope.Register("PART_HeaderPresenter", headerPresenter);
            headerPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // The header content and its template are both forwarded. Foreground is also forwarded
            // so header text follows the control's colour.
            headerPresenter.Bind(ContentPresenter.ContentProperty, (IBinding)new TemplateBinding(HeaderedContentControl.HeaderProperty));
            headerPresenter.Bind(ContentPresenter.ContentTemplateProperty, (IBinding)new TemplateBinding(HeaderedContentControl.HeaderTemplateProperty));
            headerPresenter.Bind(ContentPresenter.ForegroundProperty, (IBinding)new TemplateBinding(TemplatedControl.ForegroundProperty));

            var trailingPresenter = new ContentPresenter { Name = "PART_TrailingPresenter" };
            contentPanel.Children.Add(trailingPresenter);
            nameScope.Register("PART_TrailingPresenter", trailingPresenter);
            trailingPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            trailingPresenter.Bind(ContentPresenter.ContentProperty, (IBinding)new TemplateBinding(BelrirelTabItem.TrailingProperty));
            // Same visibility rule as the leading presenter, applied to Trailing.
            trailingPresenter.Bind(Visual.IsVisibleProperty, (IBinding)new TemplateBinding(BelrirelTabItem.TrailingProperty) { Converter = ObjectConverters.IsNotNull });

            return border;
        }

        public static object Build_261(IServiceProvider sp)
        {
            var context = DesignTheme.CreateContext(sp);
            var brush = new SolidColorBrush();
            // The brush stays pushed as parent for the whole resource lookup, and PopParent must
            // follow so the context's parent stack stays balanced.
            context.PushParent(brush);

            var resource = new StaticResourceExtension("ColorSegmentedButtonCompactHighlight");
            // Sets the target property so the extension resolves a value for Color, then clears it
            // so later lookups through this context do not see a stale target.
            context.ProvideTargetProperty = SolidColorBrush.ColorProperty;
            object color = resource.ProvideValue(context);
            context.ProvideTargetProperty = null;
            brush.SetValue(SolidColorBrush.ColorProperty, color);

            context.PopParent();
            return brush;
        }
    }
}
