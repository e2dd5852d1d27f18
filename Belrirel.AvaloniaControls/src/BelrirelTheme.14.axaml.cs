/*
 * Builds a carousel look in code: a page area that slides horizontally, a previous and a next
 * button at its sides, and a row of clickable dots below it. Build_147 returns the Carousel theme,
 * and its template setter calls Build_148 once for each control it templates, passing a service
 * container that holds that control's name scope. Build_148 lays out the grid and registers the
 * named parts in that scope. Its dot list asks Build_149 for a horizontal panel whenever the panel
 * template is realized. Build_150 and Build_151 work the same way for the dots: the ListBoxItem
 * theme from Build_150 uses the ellipse from Build_151 as its template.
 */
using System;
using System.ComponentModel.Design;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
    private partial class XamlClosure_17
    {
        public static object Build_147(IServiceProvider serviceProvider)
        {
            ControlTheme theme = new ControlTheme(typeof(Carousel));
            // Page changes animate as a horizontal slide lasting 300 ms.
            theme.Setters.Add(new Setter(Avalonia.Controls.Carousel.PageTransitionProperty, new Avalonia.Animation.PageSlide
            {
                Orientation = Avalonia.Animation.PageSlide.SlideAxis.Horizontal,
                Duration = TimeSpan.FromMilliseconds(300)
            }));
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Carousel>((carousel, nameScope) =>
            {
                // The outer provider is wrapped so the theme's services stay reachable, and the
                // per-instance name scope is added on top. Build_148 reads INameScope from this
                // container and registers through null-conditional calls, so without AddService
                // the PART_ names would silently go unregistered.
                ServiceContainer templateServices = new ServiceContainer(serviceProvider);
                templateServices.AddService(typeof(INameScope), nameScope);
                return (Control)Build_148(templateServices);
            })));
            return theme;
        }

        public static object Build_148(IServiceProvider serviceProvider)
        {
            // This is null when no scope was supplied. Each Register below uses ?. so the tree is
            // still built, only without named parts.
            INameScope? nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope;

            // There are three columns (button, pages, button) and two rows: the star row holds the
            // pages and buttons, and the Auto row below sizes itself to the dot list.
            Grid grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                RowDefinitions = new RowDefinitions("*,Auto")
            };

            ScrollViewer scrollViewer = new ScrollViewer { Name = "PART_ScrollViewer" };
            grid.Children.Add(scrollViewer);
            nameScope?.Register("PART_ScrollViewer", scrollViewer);
            // The viewer spans all three columns of row 0. The buttons in columns 0 and 2
            // therefore sit over the page edges instead of narrowing it, and they draw on top
            // because they are added later.
            scrollViewer.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
            scrollViewer.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            scrollViewer.SetValue(Grid.ColumnSpanProperty, 3, BindingPriority.Template);
            // The carousel's background, border brush and border thickness are forwarded onto the
            // scroll viewer.
            scrollViewer[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            scrollViewer[!TemplatedControl.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            scrollViewer[!TemplatedControl.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden, BindingPriority.Template);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden, BindingPriority.Template);

            ItemsPresenter itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
            scrollViewer.Content = itemsPresenter;
            nameScope?.Register("PART_ItemsPresenter", itemsPresenter);
            // The carousel's Padding becomes the presenter's margin, and the carousel's ItemsPanel
            // is passed through, so the panel choice stays with the control.
            itemsPresenter[!Layoutable.MarginProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            itemsPresenter[!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty);

            Button previousButton = new Button();
            grid.Children.Add(previousButton);
            previousButton.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
            previousButton.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            // The alpha byte of this ARGB value is zero, so the button background is transparent
            // and only the chevron shows.
            previousButton.SetValue(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
            // Both buttons and the dot list bind IsVisible to ShowNavigation, so that one property
            // shows or hides all three.
            previousButton[!Visual.IsVisibleProperty] = new TemplateBinding(Carousel.ShowNavigationProperty);
            // The command is resolved by path on the nearest Carousel ancestor, not on the
            // DataContext. If that ancestor has no PreviousWrap member, the binding yields nothing
            // and clicks run no command.
            previousButton[!Button.CommandProperty] = new Binding("PreviousWrap")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(Carousel) }
            };
            Avalonia.Svg.Skia.Svg previousIcon = new Avalonia.Svg.Skia.Svg(serviceProvider);
            previousButton.Content = previousIcon;
            // The icon is fixed at 24 by 16 and loads its chevron from an avares resource inside
            // this assembly.
            previousIcon.SetValue(Layoutable.WidthProperty, 24.0, BindingPriority.Template);
            previousIcon.SetValue(Layoutable.HeightProperty, 16.0, BindingPriority.Template);
            previousIcon.SetValue(Avalonia.Svg.Skia.Svg.PathProperty, "avares://Belrirel.AvaloniaControls/Assets/Icons/chevron-left.svg", BindingPriority.Template);

            // This mirrors the previous button: it sits in column 2, is bound to NextWrap on the
            // same ancestor and shows the right-facing chevron.
            Button nextButton = new Button();
            grid.Children.Add(nextButton);
            nextButton.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
            nextButton.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
            nextButton.SetValue(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
            nextButton[!Visual.IsVisibleProperty] = new TemplateBinding(Carousel.ShowNavigationProperty);
            nextButton[!Button.CommandProperty] = new Binding("NextWrap")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(Carousel) }
            };
            Avalonia.Svg.Skia.Svg nextIcon = new Avalonia.Svg.Skia.Svg(serviceProvider);
            nextButton.Content = nextIcon;
            nextIcon.SetValue(Layoutable.WidthProperty, 24.0, BindingPriority.Template);
            nextIcon.SetValue(Layoutable.HeightProperty, 16.0, BindingPriority.Template);
            nextIcon.SetValue(Avalonia.Svg.Skia.Svg.PathProperty, "avares://Belrirel.AvaloniaControls/Assets/Icons/chevron-right.svg", BindingPriority.Template);

            ListBox dotIndicators = new ListBox { Name = "PART_ItemsPresenter2" };
            grid.Children.Add(dotIndicators);
            nameScope?.Register("PART_ItemsPresenter2", dotIndicators);
            dotIndicators.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
            dotIndicators.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
            dotIndicators.SetValue(Grid.ColumnSpanProperty, 3, BindingPriority.Template);
            // The list is centered in row 1 across all three columns, with a 32-unit margin on
            // every side. Its items come from the carousel's DotIndicators.
            dotIndicators.SetValue(Layoutable.MarginProperty, new Thickness(32.0, 32.0, 32.0, 32.0), BindingPriority.Template);
            dotIndicators.SetValue(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu), BindingPriority.Template);
            dotIndicators.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            dotIndicators.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            dotIndicators[!ItemsControl.ItemsSourceProperty] = new TemplateBinding(Carousel.DotIndicatorsProperty);
            dotIndicators[!Visual.IsVisibleProperty] = new TemplateBinding(Carousel.ShowNavigationProperty);
            // The binding is TwoWay, so a page change moves the highlighted dot and picking a dot
            // writes back. For example, clicking the third dot sets the carousel's SelectedIndex
            // to 2.
            dotIndicators[!SelectingItemsControl.SelectedIndexProperty] = new TemplateBinding(SelectingItemsControl.SelectedIndexProperty)
            {
                Mode = BindingMode.TwoWay
            };
            // The container theme is taken from a resource observable keyed
            // CarouselIndicatorDotListBoxItem. It follows later changes to that resource and stays
            // unset until the key is found in scope.
            dotIndicators.Bind(ItemsControl.ItemContainerThemeProperty, dotIndicators.GetResourceObservable("CarouselIndicatorDotListBoxItem"), BindingPriority.Template);
            // Build_149 produces a new panel each time the list realizes its items panel.
            dotIndicators.SetValue(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(() => (Panel)Build_149(serviceProvider)), BindingPriority.Template);

            return grid;
        }

        public static object Build_149(IServiceProvider serviceProvider)
        {
            // A horizontal stack centered in the list keeps the dots on one line under the pages.
            StackPanel panel = new StackPanel();
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            panel.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            return panel;
        }

        public static object Build_150(IServiceProvider serviceProvider)
        {
            ControlTheme theme = new ControlTheme(typeof(ListBoxItem));
            // Four units on the left and right give 8 units between neighbouring dots, and the
            // hand cursor marks each dot as clickable.
            theme.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(4.0, 0.0, 4.0, 0.0)));
            theme.Setters.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ListBoxItem>((item, nameScope) => (Control)Build_151(serviceProvider))));
            // Unselected dots are dimmed to 0.3. The pointer-over and selected styles below both
            // raise opacity to 1.
            theme.Setters.Add(new Setter(Visual.OpacityProperty, 0.3));

            // While the item is under the pointer, this reaches into the item's template and gives
            // the Ellipse a 1.5-thick ForegroundBrush stroke.
            Style pointerOverStyle = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<Ellipse>());
            pointerOverStyle.Setters.Add(new Setter(Shape.StrokeProperty, new DynamicResourceExtension("ForegroundBrush")));
            pointerOverStyle.Setters.Add(new Setter(Shape.StrokeThicknessProperty, 1.5));
            pointerOverStyle.Setters.Add(new Setter(Visual.OpacityProperty, 1.0));
            theme.Children.Add(pointerOverStyle);

            Style selectedStyle = new Style(x => x.Nesting().Class(":selected"));
            selectedStyle.Setters.Add(new Setter(Visual.OpacityProperty, 1.0));
            // Build_151 fills the ellipse from Foreground, so switching Foreground to
            // ForegroundBrush colours the active dot.
            selectedStyle.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ForegroundBrush")));
            theme.Children.Add(selectedStyle);

            return theme;
        }

        public static object Build_151(IServiceProvider serviceProvider)
        {
            // The dot is a 6 by 6 circle centered in its item. With the 4-unit item margins, each
            // dot takes 14 units of row width.
            Ellipse dot = new Ellipse();
            dot.SetValue(Shape.StrokeThicknessProperty, 1.0, BindingPriority.Template);
            dot.SetValue(Layoutable.WidthProperty, 6.0, BindingPriority.Template);
            dot.SetValue(Layoutable.HeightProperty, 6.0, BindingPriority.Template);
            dot.SetValue(Visual.OpacityProperty, 0.7, BindingPriority.Template);
            dot.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
            dot.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            // Opacity and Fill are template-bound to the ListBoxItem, so the theme's 0.3 or 1.0
            // opacity and the selected Foreground reach the dot.
            dot[!Visual.OpacityProperty] = new TemplateBinding(Visual.OpacityProperty);
            dot[!Shape.FillProperty] = new TemplateBinding(TemplatedControl.ForegroundProperty);
            return dot;
        }
    }
}
