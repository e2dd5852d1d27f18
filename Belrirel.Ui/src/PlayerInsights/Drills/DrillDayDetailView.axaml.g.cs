#pragma warning disable 1591

namespace Belrirel.Ui.Features.PlayerInsights.Drills
{
    using System;
    using System.Collections.ObjectModel;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Data.Converters;
    using Avalonia.Data.Core;
    using Avalonia.Layout;
    using Avalonia.Markup.Xaml.MarkupExtensions;
    using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
    using Avalonia.Markup.Xaml.Templates;
    using Avalonia.Markup.Xaml.XamlIl.Runtime;
    using Avalonia.Media;
    using Avalonia.Media.Immutable;
    using Avalonia.Styling;
    using CommunityToolkit.Mvvm.Input;
    using CompiledAvaloniaXaml;
    using Belrirel.AvaloniaControls;
    using Belrirel.AvaloniaTheme;
    using Belrirel.AvaloniaTheme.Responsive;

    public partial class DrillDayDetailView : global::Avalonia.Controls.UserControl
    {
        private static void PopulateLayout(IServiceProvider serviceProvider, DrillDayDetailView view)
        {
            var nameScope = new NameScope();
            view.BeginInit();
            view.Name = "root";
            nameScope.Register("root", view);

            view.Styles.Add(new Style(x => x.OfType<Grid>().Name("DecisionChrome"))
            {
                Setters = { new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 16)) },
            });
            view.Styles.Add(new Style(x => x.OfType<ScrollViewer>().Name("Decisions"))
            {
                Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(0, 0, 14, 0)) },
            });
            view.Styles.Add(new Style(x => x.OfType<DrillDayDetailView>().Class("full-bleed").Descendant().OfType<Grid>().Name("DecisionChrome"))
            {
                Setters = { new Setter(Layoutable.MarginProperty, new Thickness(14, 0, 14, 16)) },
            });
            view.Styles.Add(new Style(x => x.OfType<DrillDayDetailView>().Class("full-bleed").Descendant().OfType<ScrollViewer>().Name("Decisions"))
            {
                Setters = { new Setter(TemplatedControl.PaddingProperty, new Thickness(14, 0, 14, 0)) },
            });

            var resources = (ResourceDictionary)view.Resources;
            resources.AddDeferred("DayDetailRowTemplate", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(afi.Build_1, serviceProvider));
            resources.AddDeferred("UnscoredRowTemplate", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(afi.Build_3, serviceProvider));
            resources.AddDeferred("DecisionRowTemplate", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(afi.Build_5, serviceProvider));
            resources.AddDeferred("StreetTemplate", XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<object>(afi.Build_8, serviceProvider));

            var layout = new DockPanel();
            view.Content = layout;
            layout.Children.Add(CreateDaySummaryCard());
            layout.Children.Add(CreateDecisionChrome(serviceProvider, nameScope));
            layout.Children.Add(CreateSimBrowserFooter());
            layout.Children.Add(CreateContentPanel(serviceProvider, nameScope));

            view.EndInit();
            NameScope.SetNameScope(view, nameScope);
            nameScope.Complete();
        }

        private static Border CreateDaySummaryCard()
        {
            var card = new Border
            {
                Margin = new Thickness(0, 0, 0, 22),
                Padding = new Thickness(16),
                BorderThickness = new Thickness(2),
                CornerRadius = new CornerRadius(16),
            };
            BindResource(card, Border.BackgroundProperty, "BrushPurple900");
            BindResource(card, Border.BorderBrushProperty, "BrushPurple800");
            DockPanel.SetDock(card, Dock.Top);
            card.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    NegatedBinding(XamlIlHelpers.vlt()),
                    ViewModelBinding<bool>(XamlIlHelpers.wui()),
                },
            });

            var heading = new TextBlock { Classes = { "h5" }, Text = "Day summary" };
            BindResource(heading, TextBlock.ForegroundProperty, "BrushGreyscale050");

            var tiles = new UniformGrid { ColumnSpacing = 8, Columns = 3 };
            tiles.Children.Add(CreateSummaryTile("BrushSuccess400", XamlIlHelpers.wul(), "Best"));
            tiles.Children.Add(CreateSummaryTile("BrushGreyscale050", XamlIlHelpers.wuo(), "Drills"));
            tiles.Children.Add(CreateSummaryTile("BrushGreyscale050", XamlIlHelpers.wur(), "EV loss"));

            card.Child = new StackPanel { Spacing = 16, Children = { heading, tiles } };
            return card;
        }

        private static Border CreateSummaryTile(string valueBrushKey, IPropertyInfo value, string label)
        {
            var tile = new Border { Padding = new Thickness(8), CornerRadius = new CornerRadius(12) };
            BindResource(tile, Border.BackgroundProperty, "BrushPurple800");

            var valueText = new TextBlock { FontSize = 18, FontWeight = FontWeight.SemiBold };
            BindResource(valueText, TextBlock.ForegroundProperty, valueBrushKey);
            valueText.Bind(TextBlock.TextProperty, ViewModelBinding<string>(value));

            var labelText = new TextBlock { Classes = { "label-s" }, Text = label };
            BindResource(labelText, TextBlock.ForegroundProperty, "BrushPurple200");

            tile.Child = new StackPanel { Children = { valueText, labelText } };
            return tile;
        }

        private static Grid CreateDecisionChrome(IServiceProvider serviceProvider, NameScope nameScope)
        {
            var chrome = new Grid { Name = "DecisionChrome", ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto") };
            nameScope.Register("DecisionChrome", chrome);
            DockPanel.SetDock(chrome, Dock.Top);
            chrome.Bind(Visual.IsVisibleProperty, ViewModelBinding<bool>(XamlIlHelpers.wuu()));

            var backLink = new Link
            {
                VerticalAlignment = VerticalAlignment.Center,
                Classes = { "s" },
                Content = "Back to hands",
                IsUnderlined = false,
                LeftIcon = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-left.svg",
            };
            Grid.SetColumn(backLink, 0);
            backLink.BindClass("neutral", new IsNotSmallSizeExtension().ProvideValue(serviceProvider), null);
            backLink.Bind(Button.CommandProperty, ViewModelBinding<IRelayCommand>(XamlIlHelpers.wuw()));
            backLink.Bind(Visual.IsVisibleProperty, ViewModelBinding<bool>(XamlIlHelpers.wuz()));

            var unscoredToggle = new ToggleSwitch { VerticalAlignment = VerticalAlignment.Center, Classes = { "s" } };
            unscoredToggle.Bind(ToggleButton.IsCheckedProperty, ViewModelBinding<bool>(XamlIlHelpers.wvc()));

            var unscoredLabel = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Classes = { "label-xs" },
                Text = "Show unscored actions",
            };
            BindResource(unscoredLabel, TextBlock.ForegroundProperty, "BrushGreyscale200");

            var wideToggle = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Spacing = 9,
                Children = { unscoredToggle, unscoredLabel },
            };
            Grid.SetColumn(wideToggle, 2);
            wideToggle.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(serviceProvider));

            var attemptedText = new TextBlock { Classes = { "label-xs" }, Text = "Attempted" };
            attemptedText.Bind(Visual.IsVisibleProperty, ViewModelBinding<bool>(XamlIlHelpers.wvc()));

            var scoredText = new TextBlock { Classes = { "label-xs" }, Text = "Scored" };
            scoredText.Bind(Visual.IsVisibleProperty, NegatedBinding(XamlIlHelpers.wvc()));

            var compactToggle = new SelectionChip
            {
                VerticalAlignment = VerticalAlignment.Center,
                Classes = { "xs" },
                Content = new Panel { Children = { attemptedText, scoredText } },
            };
            Grid.SetColumn(compactToggle, 2);
            var compactChecked = ViewModelBinding<bool>(XamlIlHelpers.wvc());
            compactChecked.Mode = BindingMode.TwoWay;
            compactToggle.Bind(ToggleButton.IsCheckedProperty, compactChecked);
            compactToggle.Bind(Visual.IsVisibleProperty, new IsSmallSizeExtension().ProvideValue(serviceProvider));
            ToolTip.SetTip(compactToggle, "Show unscored actions");

            chrome.Children.Add(backLink);
            chrome.Children.Add(wideToggle);
            chrome.Children.Add(compactToggle);
            return chrome;
        }

        private static Border CreateSimBrowserFooter()
        {
            var openButton = new SolidButton
            {
                MinHeight = 40,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                BorderThickness = new Thickness(0),
                Classes = { "secondary", "m" },
                Content = "Open in Sim Browser",
            };
            openButton.Bind(Button.CommandProperty, ViewModelBinding<IRelayCommand>(XamlIlHelpers.wvn()));

            var footer = new Border { Padding = new Thickness(18, 14, 18, 16), Child = openButton };
            DockPanel.SetDock(footer, Dock.Bottom);
            footer.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    ViewModelBinding<bool>(XamlIlHelpers.wuu()),
                    ViewModelBinding<bool>(XamlIlHelpers.wvi()),
                    ViewModelBinding<bool>(XamlIlHelpers.wvl()),
                    IsSmallSizeBinding(),
                },
            });
            return footer;
        }

        private static Panel CreateContentPanel(IServiceProvider serviceProvider, NameScope nameScope)
        {
            var handItems = new ItemsControl
            {
                ItemsPanel = new ItemsPanelTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(afi.Build_11, serviceProvider),
                },
            };
            BindResource(handItems, ItemsControl.ItemTemplateProperty, "DayDetailRowTemplate");
            handItems.Bind(ItemsControl.ItemsSourceProperty, ViewModelBinding<ObservableCollection<DrillDayDetailRowViewModel>>(XamlIlHelpers.wvp()));

            var handList = CreateScrollViewer("HandList", nameScope, handItems);
            handList.Bind(Visual.IsVisibleProperty, NegatedBinding(XamlIlHelpers.vlt()));

            var streetItems = new ItemsControl
            {
                ItemsPanel = new ItemsPanelTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(afi.Build_12, serviceProvider),
                },
            };
            BindResource(streetItems, ItemsControl.ItemTemplateProperty, "StreetTemplate");
            streetItems.Bind(ItemsControl.ItemsSourceProperty, ViewModelBinding<ObservableCollection<DrillDayStreetViewModel>>(XamlIlHelpers.wwu()));

            var decisionsContent = new StackPanel { Children = { CreateHandHeader(), streetItems } };
            decisionsContent.Bind(StackPanel.SpacingProperty, ViewModelBinding<double>(XamlIlHelpers.wvr()));

            var decisions = CreateScrollViewer("Decisions", nameScope, decisionsContent);
            decisions.Bind(Visual.IsVisibleProperty, ViewModelBinding<bool>(XamlIlHelpers.wuu()));

            return new Panel { Children = { handList, decisions } };
        }

        private static ScrollViewer CreateScrollViewer(string name, NameScope nameScope, Control content)
        {
            var scrollViewer = new ScrollViewer
            {
                Name = name,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = content,
            };
            nameScope.Register(name, scrollViewer);
            ScrollBarOptions.SetPlacement(scrollViewer, ScrollBarPlacement.Outside);
            return scrollViewer;
        }

        private static StackPanel CreateHandHeader()
        {
            var heroCards = new PokerCardPresenter
            {
                VerticalAlignment = VerticalAlignment.Center,
                ItemSpacing = 4,
                PokerCardSize = PokerCardSize.Large,
            };
            heroCards.Bind(PokerCardPresenter.CardsProperty, ViewModelBinding<string>(XamlIlHelpers.wvx()));

            var titleText = new TextBlock { FontSize = 14, FontWeight = FontWeight.SemiBold };
            BindResource(titleText, TextBlock.ForegroundProperty, "BrushGreyscale050");
            titleText.Bind(TextBlock.TextProperty, ViewModelBinding<string>(XamlIlHelpers.wwa()));

            var subtitleText = new TextBlock { Classes = { "label-xs" } };
            BindResource(subtitleText, TextBlock.ForegroundProperty, "BrushGreyscale400");
            subtitleText.Bind(TextBlock.TextProperty, ViewModelBinding<string>(XamlIlHelpers.wwd()));

            var collapsedSummary = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Spacing = 13,
                Children =
                {
                    heroCards,
                    new StackPanel
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        Spacing = 3,
                        Children = { titleText, subtitleText },
                    },
                },
            };
            collapsedSummary.Bind(Visual.IsVisibleProperty, NegatedBinding(XamlIlHelpers.wvu()));

            var captionText = new TextBlock { FontSize = 12, FontWeight = FontWeight.SemiBold, LetterSpacing = -0.264 };
            BindResource(captionText, TextBlock.ForegroundProperty, "BrushGreyscale200");
            captionText.Bind(Visual.IsVisibleProperty, NegatedBinding(XamlIlHelpers.wvu()));
            captionText.Bind(TextBlock.TextProperty, ViewModelBinding<string>(XamlIlHelpers.wwg()));

            var divider = new Border { Height = 1 };
            BindResource(divider, Border.BackgroundProperty, "TableCellBorderBrush");
            divider.Bind(Visual.IsVisibleProperty, NegatedBinding(XamlIlHelpers.wvu()));

            return new StackPanel
            {
                Spacing = 12,
                Children = { collapsedSummary, captionText, CreateExpandedHandDetails(), divider },
            };
        }

        private static StackPanel CreateExpandedHandDetails()
        {
            var heroCards = new PokerCardPresenter
            {
                VerticalAlignment = VerticalAlignment.Center,
                ItemSpacing = 3,
                PokerCardSize = PokerCardSize.Medium,
            };
            heroCards.Bind(PokerCardPresenter.CardsProperty, ViewModelBinding<string>(XamlIlHelpers.wvx()));

            var boardCards = new PokerCardPresenter
            {
                VerticalAlignment = VerticalAlignment.Center,
                ItemSpacing = 3,
                PokerCardSize = PokerCardSize.Medium,
            };
            boardCards.Bind(PokerCardPresenter.CardsProperty, ViewModelBinding<string>(XamlIlHelpers.wwj()));

            var cardsRow = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Orientation = Orientation.Horizontal,
                Spacing = 7,
                Children =
                {
                    heroCards,
                    new Border
                    {
                        Width = 1,
                        Height = 23,
                        VerticalAlignment = VerticalAlignment.Center,
                        Background = new ImmutableSolidColorBrush(0xFF44445A),
                    },
                    boardCards,
                },
            };

            var metricsRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 16,
                Children =
                {
                    CreateMetric("ACC", XamlIlHelpers.wwm()),
                    CreateMetric("EV", XamlIlHelpers.wwp()),
                    CreateMetric("DECISIONS", XamlIlHelpers.wws()),
                },
            };

            var openLink = new Link
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                Classes = { "s" },
                Content = "Open this hand in Sim Browser",
                RightIcon = "avares://Belrirel.AvaloniaTheme/Assets/Icons/external-link.svg",
            };
            openLink.Bind(Button.CommandProperty, ViewModelBinding<IRelayCommand>(XamlIlHelpers.wvn()));
            var notSmallSize = IsSmallSizeBinding();
            notSmallSize.Converter = BoolConverters.Not;
            openLink.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    ViewModelBinding<bool>(XamlIlHelpers.wvl()),
                    notSmallSize,
                },
            });

            var details = new StackPanel { Spacing = 10, Children = { cardsRow, metricsRow, openLink } };
            details.Bind(Visual.IsVisibleProperty, ViewModelBinding<bool>(XamlIlHelpers.wvi()));
            return details;
        }

        private static StackPanel CreateMetric(string label, IPropertyInfo value)
        {
            var labelText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Classes = { "label-xs" },
                Text = label,
            };
            BindResource(labelText, TextBlock.ForegroundProperty, "BrushGreyscale400");

            var valueText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 14,
                FontWeight = FontWeight.SemiBold,
            };
            BindResource(valueText, TextBlock.ForegroundProperty, "BrushGreyscale050");
            valueText.Bind(TextBlock.TextProperty, ViewModelBinding<string>(value));

            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 4,
                Children = { labelText, valueText },
            };
        }

        private static void BindResource(Control control, AvaloniaProperty property, string key) =>
            control.Bind(property, control.GetResourceObservable(key));

        private static CompiledBindingExtension ViewModelBinding<TValue>(IPropertyInfo property) =>
            new(new CompiledBindingPathBuilder()
                .Property<DrillDayDetailViewModel, TValue>(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor, false)
                .Build());

        private static CompiledBindingExtension NegatedBinding(IPropertyInfo property) =>
            new(new CompiledBindingPathBuilder()
                .Not()
                .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());

        private static CompiledBindingExtension IsSmallSizeBinding() =>
            new(new CompiledBindingPathBuilder()
                .Ancestor(typeof(UserControl), 0)
                .Property(ResponsiveSizing.IsSmallSizeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                .Build());
    }
}

#pragma warning restore 1591
