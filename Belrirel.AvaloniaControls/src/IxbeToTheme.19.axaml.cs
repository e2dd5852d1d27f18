/*
 * Builds control visuals in code for the theme: a picker button whose content comes from the
 * templated AdaptivePicker, and a Carousel control theme that slides between pages and builds its
 * own template. The carousel theme sets CreateCarouselTemplate as the template factory, so each
 * carousel that applies it gets its own tree, built from that carousel and its name scope. The
 * tree holds a scrolling items area, previous and next buttons that call the carousel's wrap
 * methods, and a dot list kept in step with the selected index. Brushes and corner radius follow
 * theme resources through resource observables, so they update when those resources change.
 */
namespace Belrirel.AvaloniaControls {
    using Belrirel.AvaloniaTheme;
    using System;
    using Avalonia;
    using Avalonia.Animation;
    using Avalonia.Controls;
    using Avalonia.Controls.Presenters;
    using Avalonia.Controls.Primitives;
    using Avalonia.Controls.Templates;
    using Avalonia.Data;
    using Avalonia.Layout;
    using Avalonia.Media.Immutable;
    using Avalonia.Styling;
    using CommunityToolkit.Mvvm.Input;
    
    
    public partial class IxbeToTheme : Avalonia.Styling.Styles {
        
        /// <summary>
        /// Must run while a template is being built, because the TemplateBindings below resolve
        /// against the templated AdaptivePicker. Registering the name in nameScope lets the owning
        /// control find PART_PickerButton.
        /// </summary>
        private static ClearButton CreatePickerButton(INameScope nameScope) {
            ClearButton pickerButton = new ClearButton {
                Name = "PART_PickerButton",
                MinHeight = 0,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
            };
            nameScope.Register("PART_PickerButton", pickerButton);
            pickerButton.Bind(TemplatedControl.BackgroundProperty, pickerButton.GetResourceObservable("ComboBoxBackground"));
            pickerButton.Bind(TemplatedControl.BorderBrushProperty, pickerButton.GetResourceObservable("ComboBoxBorderBrush"));
            pickerButton.BorderThickness = new Thickness(1, 1, 1, 1);
            // The button's content is the picker's SelectedItem, drawn with the picker's
            // TouchItemTemplate.
            pickerButton.Bind(ContentControl.ContentProperty, new TemplateBinding(AdaptivePicker.SelectedItemProperty));
            pickerButton.Bind(ContentControl.ContentTemplateProperty, new TemplateBinding(AdaptivePicker.TouchItemTemplateProperty));
            pickerButton.Bind(TemplatedControl.CornerRadiusProperty, pickerButton.GetResourceObservable("ControlCornerRadius"));
            return pickerButton;
        }
        
        private ControlTheme CreateCarouselTheme() {
            ControlTheme carouselTheme = new ControlTheme(typeof(Carousel));
            carouselTheme.Setters.Add(new Setter(Avalonia.Controls.Carousel.PageTransitionProperty, new PageSlide {
                Orientation = PageSlide.SlideAxis.Horizontal,
                Duration = TimeSpan.FromMilliseconds(300),
            }));
            // FuncControlTemplate calls CreateCarouselTemplate each time the template is applied,
            // passing the carousel and its name scope, so no controls or commands are shared
            // between carousels.
            carouselTheme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Carousel>(CreateCarouselTemplate)));
            return carouselTheme;
        }
        
        private Control CreateCarouselTemplate(Carousel carousel, INameScope nameScope) {
            // Columns are Auto for the previous button, star for the middle and Auto for the next
            // button. Row 0 takes the free height and row 1 fits the dot list.
            Grid root = new Grid {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                RowDefinitions = new RowDefinitions("*,Auto"),
            };
            
            ScrollViewer scrollViewer = new ScrollViewer {
                Name = "PART_ScrollViewer",
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
            };
            nameScope.Register("PART_ScrollViewer", scrollViewer);
            Grid.SetRow(scrollViewer, 0);
            Grid.SetColumn(scrollViewer, 0);
            // Spanning all three columns puts the arrow buttons in columns 0 and 2 over the page
            // area. They are added after it, so they draw on top.
            Grid.SetColumnSpan(scrollViewer, 3);
            scrollViewer.Bind(TemplatedControl.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            scrollViewer.Bind(TemplatedControl.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            scrollViewer.Bind(TemplatedControl.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            
            ItemsPresenter itemsPresenter = new ItemsPresenter {
                Name = "PART_ItemsPresenter",
            };
            nameScope.Register("PART_ItemsPresenter", itemsPresenter);
            // The carousel's Padding becomes the margin around the items, and its ItemsPanel is
            // passed through to the presenter.
            itemsPresenter.Bind(Layoutable.MarginProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            itemsPresenter.Bind(ItemsPresenter.ItemsPanelProperty, new TemplateBinding(ItemsControl.ItemsPanelProperty));
            scrollViewer.Content = itemsPresenter;
            root.Children.Add(scrollViewer);
            
            Button previousButton = new Button {
                Background = new ImmutableSolidColorBrush(0x00FFFFFFu),
                Command = new RelayCommand(() => carousel.PreviousWrap()),
                Content = CreateChevronIcon("avares://Belrirel.AvaloniaControls/Assets/Icons/chevron-left.svg"),
            };
            Grid.SetRow(previousButton, 0);
            Grid.SetColumn(previousButton, 0);
            // The button is shown only while the carousel's ShowNavigation is true. The next
            // button and the dot list use the same rule.
            previousButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(Carousel.ShowNavigationProperty));
            root.Children.Add(previousButton);
            
            Button nextButton = new Button {
                Background = new ImmutableSolidColorBrush(0x00FFFFFFu),
                Command = new RelayCommand(() => carousel.NextWrap()),
                Content = CreateChevronIcon("avares://Belrirel.AvaloniaControls/Assets/Icons/chevron-right.svg"),
            };
            Grid.SetRow(nextButton, 0);
            Grid.SetColumn(nextButton, 2);
            nextButton.Bind(Visual.IsVisibleProperty, new TemplateBinding(Carousel.ShowNavigationProperty));
            root.Children.Add(nextButton);
            
            ListBox dotIndicators = new ListBox {
                Name = "PART_ItemsPresenter2",
                Margin = new Thickness(32, 32, 32, 32),
                Background = new ImmutableSolidColorBrush(0x00FFFFFFu),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            nameScope.Register("PART_ItemsPresenter2", dotIndicators);
            Grid.SetRow(dotIndicators, 1);
            Grid.SetColumn(dotIndicators, 0);
            Grid.SetColumnSpan(dotIndicators, 3);
            // One dot item is created for each entry in the carousel's DotIndicators collection.
            dotIndicators.Bind(ItemsControl.ItemsSourceProperty, new TemplateBinding(Carousel.DotIndicatorsProperty));
            dotIndicators.Bind(Visual.IsVisibleProperty, new TemplateBinding(Carousel.ShowNavigationProperty));
            // TwoWay lets a click on a dot change the carousel's SelectedIndex. When the carousel
            // moves, the highlighted dot follows.
            dotIndicators.Bind(SelectingItemsControl.SelectedIndexProperty, new TemplateBinding(SelectingItemsControl.SelectedIndexProperty) {
                Mode = BindingMode.TwoWay,
            });
            object? dotItemTheme;
            // The item theme is looked up in these styles first and then in the application's
            // resources. If neither has it, or the found value is not a ControlTheme, the cast
            // below gives null.
            if (!TryGetResource("CarouselIndicatorDotListBoxItem", null, out dotItemTheme)) {
                Application.Current?.TryGetResource("CarouselIndicatorDotListBoxItem", null, out dotItemTheme);
            }
            dotIndicators.ItemContainerTheme = dotItemTheme as ControlTheme;
            // The dots are laid out in one centred horizontal row.
            dotIndicators.ItemsPanel = new FuncTemplate<Panel?>(() => new StackPanel {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
            });
            root.Children.Add(dotIndicators);
            
            return root;
        }
        
        /// <summary>
        /// The Svg gets the assembly's avares base Uri, and the caller passes a full avares path.
        /// Every icon is drawn at a fixed 24 by 16 size.
        /// </summary>
        private static Avalonia.Svg.Skia.Svg CreateChevronIcon(string path) {
            return new Avalonia.Svg.Skia.Svg(new Uri("avares://Belrirel.AvaloniaControls/")) {
                Width = 24,
                Height = 16,
                Path = path,
            };
        }
    }
}
