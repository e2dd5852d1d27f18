/*
 * Builds the visual tree for a scrolling control's template: a two-by-two grid holding a scroll
 * content presenter and two scroll bars, returned as the template root. Build_293 creates each
 * child, registers its name and wires bindings, and the two private helpers build the compiled
 * bindings it needs. Bindings point either at the templated parent or, through the template's name
 * scope, at PART_ContentPresenter. That second kind depends on the presenter being registered
 * under exactly that name, so the registration string and the helper's lookup string must stay in
 * step.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Input.GestureRecognizers;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : global::Avalonia.Styling.Styles
    {
        private partial class d
        {
            /// <summary>
            /// Returns the finished Grid as an object. Every element is wrapped in
            /// BeginInit/EndInit so its properties and bindings are applied as one batch.
            /// </summary>
            public static object Build_293(IServiceProvider provider)
            {
                // ctx serves both as the service provider passed to the compiled bindings and as
                // the holder of the name scope in which the parts are registered.
                var ctx = CreateContext(provider);
                var grid = new Grid();
                ((ISupportInitialize)grid).BeginInit();
                // Column 0 and row 0 take all remaining space, while column 1 and row 1 size to
                // their content. The vertical bar therefore gets a right-hand strip as wide as
                // itself, and the horizontal bar a bottom strip. The bottom-right cell is left
                // empty.
                grid.ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                    new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
                };
                grid.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(new GridLength(1, GridUnitType.Star)),
                    new RowDefinition(new GridLength(0, GridUnitType.Auto)),
                };

                var contentPresenter = new ScrollContentPresenter();
                ((ISupportInitialize)contentPresenter).BeginInit();
                grid.Children.Add(contentPresenter);
                contentPresenter.Name = "PART_ContentPresenter";
                // Registering the presenter here is what the PresenterBinding element-name lookups
                // find, so renaming it would disconnect the gesture recognizer's bindings.
                ctx.AvaloniaNameScope.Register("PART_ContentPresenter", contentPresenter);
                contentPresenter.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                contentPresenter.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                // Spanning both rows and columns puts the content under the scroll bars instead of
                // beside them. The padding binding below is what keeps content clear of the bars.
                contentPresenter.SetValue(Grid.ColumnSpanProperty, 2, BindingPriority.Template);
                contentPresenter.SetValue(Grid.RowSpanProperty, 2, BindingPriority.Template);
                // These template bindings forward the templated control's background, snap-point
                // settings and inertia flag onto the presenter.
                contentPresenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                contentPresenter.Bind(ScrollContentPresenter.HorizontalSnapPointsAlignmentProperty, new TemplateBinding(ScrollViewer.HorizontalSnapPointsAlignmentProperty).ProvideValue());
                contentPresenter.Bind(ScrollContentPresenter.HorizontalSnapPointsTypeProperty, new TemplateBinding(ScrollViewer.HorizontalSnapPointsTypeProperty).ProvideValue());
                contentPresenter.Bind(ScrollViewer.IsScrollInertiaEnabledProperty, new TemplateBinding(ScrollViewer.IsScrollInertiaEnabledProperty).ProvideValue());
                contentPresenter.Bind(ScrollContentPresenter.VerticalSnapPointsAlignmentProperty, new TemplateBinding(ScrollViewer.VerticalSnapPointsAlignmentProperty).ProvideValue());
                contentPresenter.Bind(ScrollContentPresenter.VerticalSnapPointsTypeProperty, new TemplateBinding(ScrollViewer.VerticalSnapPointsTypeProperty).ProvideValue());

                // The converter receives its inputs in the order they are added: padding,
                // placement, vertical visibility, then horizontal visibility. Reordering these
                // lines changes what the converter sees at each position.
                var paddingBinding = new MultiBinding { Converter = ScrollBarOptions.ContentPadding };
                paddingBinding.Bindings.Add(TemplatedParentBinding(ctx, TemplatedControl.PaddingProperty));
                paddingBinding.Bindings.Add(TemplatedParentBinding(ctx, ScrollBarOptions.PlacementProperty));
                paddingBinding.Bindings.Add(TemplatedParentBinding(ctx, ScrollViewer.VerticalScrollBarVisibilityProperty));
                paddingBinding.Bindings.Add(TemplatedParentBinding(ctx, ScrollViewer.HorizontalScrollBarVisibilityProperty));
                contentPresenter.Bind(ContentPresenter.PaddingProperty, paddingBinding);

                // The recognizer's extent, viewport, offset and inertia flag are read from the
                // presenter, not the templated parent. Inertia therefore reaches it in two hops,
                // via the presenter's own binding.
                var scrollGestureRecognizer = new ScrollGestureRecognizer();
                ((ISupportInitialize)scrollGestureRecognizer).BeginInit();
                scrollGestureRecognizer.Bind(ScrollGestureRecognizer.ExtentProperty, PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.ExtentProperty));
                scrollGestureRecognizer.Bind(ScrollGestureRecognizer.IsScrollInertiaEnabledProperty, PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollViewer.IsScrollInertiaEnabledProperty));
                scrollGestureRecognizer.Bind(ScrollGestureRecognizer.ViewportProperty, PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.ViewportProperty));
                scrollGestureRecognizer.Bind(ScrollGestureRecognizer.OffsetProperty, PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.OffsetProperty));

                // Each axis converter gets that axis's can-scroll flag plus the presenter's extent
                // and viewport, in that order.
                var horizontalBinding = new MultiBinding { Converter = ScrollGestureAxes.Horizontal };
                horizontalBinding.Bindings.Add(PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.CanHorizontallyScrollProperty));
                horizontalBinding.Bindings.Add(PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.ExtentProperty));
                horizontalBinding.Bindings.Add(PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.ViewportProperty));
                scrollGestureRecognizer.Bind(ScrollGestureRecognizer.CanHorizontallyScrollProperty, horizontalBinding);

                var verticalBinding = new MultiBinding { Converter = ScrollGestureAxes.Vertical };
                verticalBinding.Bindings.Add(PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.CanVerticallyScrollProperty));
                verticalBinding.Bindings.Add(PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.ExtentProperty));
                verticalBinding.Bindings.Add(PresenterBinding(ctx, ctx.AvaloniaNameScope, ScrollContentPresenter.ViewportProperty));
                scrollGestureRecognizer.Bind(ScrollGestureRecognizer.CanVerticallyScrollProperty, verticalBinding);

                ((ISupportInitialize)scrollGestureRecognizer).EndInit();
                // The recognizer is ended before being attached, and the presenter's EndInit comes
                // only after the recognizer is in its collection.
                contentPresenter.GestureRecognizers.Add(scrollGestureRecognizer);
                ((ISupportInitialize)contentPresenter).EndInit();

                var horizontalScrollBar = new ScrollBar();
                ((ISupportInitialize)horizontalScrollBar).BeginInit();
                grid.Children.Add(horizontalScrollBar);
                horizontalScrollBar.Name = "PART_HorizontalScrollBar";
                ctx.AvaloniaNameScope.Register("PART_HorizontalScrollBar", horizontalScrollBar);
                horizontalScrollBar.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                horizontalScrollBar.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
                // Orientation is set at Template priority, like the grid placement, so styles with
                // higher priority can still override it.
                horizontalScrollBar.SetValue(ScrollBar.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
                ((ISupportInitialize)horizontalScrollBar).EndInit();

                var verticalScrollBar = new ScrollBar();
                ((ISupportInitialize)verticalScrollBar).BeginInit();
                grid.Children.Add(verticalScrollBar);
                verticalScrollBar.Name = "PART_VerticalScrollBar";
                ctx.AvaloniaNameScope.Register("PART_VerticalScrollBar", verticalScrollBar);
                verticalScrollBar.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                verticalScrollBar.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                verticalScrollBar.SetValue(ScrollBar.OrientationProperty, Orientation.Vertical, BindingPriority.Template);
                ((ISupportInitialize)verticalScrollBar).EndInit();

                ((ISupportInitialize)grid).EndInit();
                // The grid is ended last, after all three children are fully initialised.
                return grid;
            }

            /// <summary>
            /// Builds a compiled binding whose path starts at the templated parent and reads the
            /// given Avalonia property through an Avalonia-property accessor. The binding is then
            /// materialised against the supplied service provider.
            /// </summary>
            private static CompiledBinding TemplatedParentBinding(IServiceProvider provider, AvaloniaProperty property)
            {
                var path = new CompiledBindingPathBuilder()
                    .TemplatedParent()
                    .Property((IPropertyInfo)property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build();
                return new CompiledBindingExtension(path).ProvideValue(provider);
            }

            /// <summary>
            /// Same as TemplatedParentBinding, but the path starts from the element named
            /// PART_ContentPresenter in nameScope. Every binding it returns therefore tracks the
            /// presenter.
            /// </summary>
            private static CompiledBinding PresenterBinding(IServiceProvider provider, INameScope nameScope, AvaloniaProperty property)
            {
                var path = new CompiledBindingPathBuilder()
                    .ElementName(nameScope, "PART_ContentPresenter")
                    .Property((IPropertyInfo)property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                    .Build();
                return new CompiledBindingExtension(path).ProvideValue(provider);
            }
        }
    }
}
