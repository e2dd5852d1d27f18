/*
 * Builds in code the paywall's carousel look: a control theme that gives the carousel a horizontal
 * slide transition and a template, data templates for each feature slide, and a dot-indicator
 * strip. Each slide stacks its image under a gradient fade, and both carry an "expanded" class
 * tied to IsExpanded on the data context of the element named "Root". The indicator list takes its
 * dots from the element named "MobilePaywallCarousel" and binds its selection both ways to
 * SelectedSlideIndex, so tapping a dot moves the carousel. The indicator builders are instance
 * methods because they look up resources from this view.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using BelrirelCarousel = Belrirel.AvaloniaControls.Carousel;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView
{
    private static ControlTheme CreateCarouselTheme()
    {
        var theme = new ControlTheme(typeof(BelrirelCarousel));
        // Each page change slides sideways over 300 ms.
        theme.Setters.Add(new Setter(Carousel.PageTransitionProperty, new PageSlide
        {
            Orientation = PageSlide.SlideAxis.Horizontal,
            Duration = TimeSpan.FromMilliseconds(300)
        }));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
            new FuncControlTemplate<BelrirelCarousel>(BuildCarouselTemplate)));
        return theme;
    }

    private static Control BuildCarouselTemplate(BelrirelCarousel carousel, INameScope scope)
    {
        var grid = new Grid();

        var scrollViewer = new ScrollViewer { Name = "PART_ScrollViewer" };
        // The parts are registered under these names so the templated carousel can find them in
        // its name scope.
        scope.Register("PART_ScrollViewer", scrollViewer);
        scrollViewer.Bind(TemplatedControl.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
        scrollViewer.Bind(TemplatedControl.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
        scrollViewer.Bind(TemplatedControl.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
        // Template priority lets styles or local values on the scroll viewer still override these
        // scroll-bar settings.
        scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden, BindingPriority.Template);
        // With vertical scrolling disabled, the slides are held to the viewport height, while
        // horizontal scrolling stays possible with no visible bar.
        scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled, BindingPriority.Template);
        grid.Children.Add(scrollViewer);

        var itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
        scope.Register("PART_ItemsPresenter", itemsPresenter);
        // The presenter lays items out in whatever panel the carousel's ItemsPanel supplies.
        itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
        scrollViewer.Content = itemsPresenter;

        return grid;
    }

    private static IDataTemplate CreateFeatureSlideTemplate() =>
        new FuncDataTemplate<PaywallFeatureSlide>(BuildFeatureSlide);

    private static Control BuildFeatureSlide(PaywallFeatureSlide slide, INameScope scope)
    {
        // The background has zero alpha, so it is invisible but still makes the whole cell
        // hit-testable.
        var grid = new Grid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Background = new ImmutableSolidColorBrush(0x00FFFFFFu)
        };

        var image = new Image();
        image.Classes.Add("paywall-slide-image");
        image.BindClass("expanded", CreateExpandedBinding(), null);
        image.Bind(Image.SourceProperty, new Binding("Image"));
        grid.Children.Add(image);

        // The fade ignores hit testing so pointer input passes through to the grid beneath it.
        var fade = new Border { IsHitTestVisible = false };
        fade.Classes.Add("paywall-slide-fade");
        fade.BindClass("expanded", CreateExpandedBinding(), null);
        var fadeBrush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0.5, 0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(0.5, 1, RelativeUnit.Relative)
        };
        // Both stops share one RGB value and alpha rises from zero at the top to full at the
        // bottom, so the image darkens toward its lower edge.
        fadeBrush.GradientStops.Add(new GradientStop { Offset = 0, Color = Color.FromUInt32(0x00030304u) });
        fadeBrush.GradientStops.Add(new GradientStop { Offset = 1, Color = Color.FromUInt32(0xFF030304u) });
        fade.Background = fadeBrush;
        grid.Children.Add(fade);

        return grid;
    }

    /// <summary>
    /// A fresh binding is built for each caller, and it resolves only if an element named "Root" is
    /// in scope.
    /// </summary>
    private static Binding CreateExpandedBinding() =>
        new Binding("DataContext.IsExpanded") { ElementName = "Root" };

    private IDataTemplate CreateCarouselIndicatorsTemplate() =>
        new FuncDataTemplate<PaywallViewModel>(BuildCarouselIndicators);

    private Control BuildCarouselIndicators(PaywallViewModel viewModel, INameScope scope)
    {
        var border = new Border
        {
            Padding = new Thickness(4),
            HorizontalAlignment = HorizontalAlignment.Center,
            CornerRadius = new CornerRadius(100)
        };
        // If the resource is missing or is not a brush, the border keeps no background.
        if (this.TryFindResource("BrushGreyscale800", out var background))
            border.Background = background as IBrush;

        var indicators = new ListBox
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Background = new ImmutableSolidColorBrush(0x00FFFFFFu)
        };
        border.Child = indicators;
        indicators.Classes.Add("paywall-mobile-carousel-indicators");
        // The same rule applies here: a missing resource or one that is not a ControlTheme leaves
        // the default item theme.
        if (this.TryFindResource("CarouselIndicatorDotItem", out var itemTheme))
            indicators.ItemContainerTheme = itemTheme as ControlTheme;
        indicators.Bind(ItemsControl.ItemsSourceProperty,
            new Binding("DotIndicators") { ElementName = "MobilePaywallCarousel" });
        // Two-way mode writes the tapped dot's index back to the view model's SelectedSlideIndex.
        indicators.Bind(SelectingItemsControl.SelectedIndexProperty,
            new Binding("SelectedSlideIndex") { Mode = BindingMode.TwoWay });

        // These styles reach into each item's template for a Border named "Container", so the item
        // theme must provide one; every dot is 8 by 8.
        indicators.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Template().OfType<Border>().Name("Container"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 8d),
                new Setter(Layoutable.HeightProperty, 8d)
            }
        });
        // The selected dot widens to 24 while keeping its 8 height, so it reads as a pill.
        indicators.Styles.Add(new Style(x => x.OfType<ListBoxItem>().Class(":selected").Template().OfType<Border>().Name("Container"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 24d)
            }
        });
        // A new horizontal stack panel with 8 spacing is built each time the template is applied.
        indicators.ItemsPanel = new FuncTemplate<Panel?>(BuildIndicatorsPanel);

        return border;
    }

    private static Panel? BuildIndicatorsPanel() =>
        new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8
        };

    private IDataTemplate CreateFeatureSlideDetailTemplate() =>
        new FuncDataTemplate<PaywallFeatureSlide>(BuildFeatureSlideDetail);
}
