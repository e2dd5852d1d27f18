#pragma warning disable 1591
namespace Belrirel.Ui.Features.Drills.LeaderboardDrills
{
    using global::System;
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Controls.Primitives;
    using global::Avalonia.Controls.Templates;
    using global::Avalonia.Data;
    using global::Avalonia.Data.Converters;
    using global::Avalonia.Input;
    using global::Avalonia.Layout;
    using global::Avalonia.Markup.Xaml.MarkupExtensions;
    using global::Avalonia.Media;
    using global::Avalonia.Media.Immutable;
    using global::Avalonia.Styling;
    using global::Belrirel.AvaloniaControls;
    using global::Belrirel.AvaloniaTheme;
    using global::Belrirel.AvaloniaTheme.Responsive;
    using SvgImage = global::Avalonia.Svg.Skia.Svg;

    public partial class LeaderboardDrillsView : UserControl
    {
        private static void Populate(IServiceProvider sp, LeaderboardDrillsView view)
        {
            var nameScope = new NameScope();
            view.Name = "root";
            nameScope.Register("root", view);
            ScrollBarOptions.SetPlacement(view, ScrollBarPlacement.Overlay);
            ViewportInsets.SetSafeAreaEdges(view, ViewportInsetEdges.Top);
            view.Bind(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale900").ProvideValue(sp));

            view.Resources.Add("LbSilverColor", Color.FromUInt32(0xFFC0C0C0));
            view.Resources.Add("LbBronzeColor", Color.FromUInt32(0xFFDA7A13));
            view.Resources.AddDeferred("LbPanelBrush", provider => Builders.BuildPanelBrush(provider ?? sp));
            view.Resources.AddDeferred("LbGoldPedestalBrush", provider => Builders.BuildGoldPedestalBrush(provider ?? sp));
            view.Resources.AddDeferred("LbSilverPedestalBrush", provider => Builders.BuildSilverPedestalBrush(provider ?? sp));
            view.Resources.AddDeferred("LbBronzePedestalBrush", provider => Builders.BuildBronzePedestalBrush(provider ?? sp));
            view.Resources.AddDeferred("LbGoldStrokeBrush", provider => Builders.BuildGoldStrokeBrush(provider ?? sp));
            view.Resources.AddDeferred("LbSilverStrokeBrush", provider => Builders.BuildSilverStrokeBrush(provider ?? sp));
            view.Resources.AddDeferred("LbBronzeStrokeBrush", provider => Builders.BuildBronzeStrokeBrush(provider ?? sp));
            view.Resources.AddDeferred("LbGoldChipBrush", provider => Builders.BuildGoldChipBrush(provider ?? sp));
            view.Resources.AddDeferred("LbSilverChipBrush", provider => Builders.BuildSilverChipBrush(provider ?? sp));
            view.Resources.AddDeferred("LbBronzeChipBrush", provider => Builders.BuildBronzeChipBrush(provider ?? sp));
            view.Resources.AddDeferred("PodiumColumn", provider => Builders.BuildPodiumColumnTemplate(provider ?? sp));
            view.Resources.AddDeferred("CurrentPlayerRow", provider => Builders.BuildCurrentPlayerRowTemplate(provider ?? sp));

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("card-title"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 16d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050").ProvideValue(sp)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("lb-card"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, view.FindResource("LbPanelBrush")),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(24)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ComboBox>().Class("lb-select"))
            {
                Setters =
                {
                    new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
                    new Setter(TemplatedControl.FontSizeProperty, 16d),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right),
                    new Setter(Layoutable.MinWidthProperty, 280d),
                    new Setter(Layoutable.MaxWidthProperty, 280d),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("small"))
                    {
                        Setters =
                        {
                            new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                            new Setter(Layoutable.MinWidthProperty, 0d),
                            new Setter(Layoutable.MaxWidthProperty, 100000d),
                        },
                    },
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("podium-host"))
            {
                Setters =
                {
                    new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
                    new Setter(Border.BackgroundProperty, view.FindResource("LbPanelBrush")),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(24)),
                    new Setter(Decorator.PaddingProperty, new Thickness(24, 16, 24, 0)),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("small"))
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF)),
                            new Setter(Decorator.PaddingProperty, new Thickness(0)),
                        },
                    },
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Avatar>().Class("podium-avatar"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 48d),
                    new Setter(Layoutable.HeightProperty, 48d),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("gold").Descendant().OfType<Avatar>().Class("podium-avatar"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 56d),
                    new Setter(Layoutable.HeightProperty, 56d),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("rank-chip"))
            {
                Setters =
                {
                    new Setter(Layoutable.WidthProperty, 24d),
                    new Setter(Layoutable.HeightProperty, 24d),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(12)),
                    new Setter(Border.BorderThicknessProperty, new Thickness(2)),
                    new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale900").ProvideValue(sp)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("rank-chip").Child().OfType<TextBlock>())
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 14d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale900").ProvideValue(sp)),
                    new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("pedestal"))
            {
                Setters =
                {
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(12, 12, 0, 0)),
                    new Setter(Border.BorderThicknessProperty, new Thickness(2, 2, 2, 0)),
                    new Setter(Decorator.PaddingProperty, new Thickness(6, 14, 6, 6)),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("gold").Descendant().OfType<Border>().Class("pedestal"))
            {
                Setters =
                {
                    new Setter(Layoutable.MinHeightProperty, 140d),
                    new Setter(Border.BackgroundProperty, view.FindResource("LbGoldPedestalBrush")),
                    new Setter(Border.BorderBrushProperty, view.FindResource("LbGoldStrokeBrush")),
                    new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 -10 40 0 #1AFFC552")),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("silver").Descendant().OfType<Border>().Class("pedestal"))
            {
                Setters =
                {
                    new Setter(Layoutable.MinHeightProperty, 100d),
                    new Setter(Border.BackgroundProperty, view.FindResource("LbSilverPedestalBrush")),
                    new Setter(Border.BorderBrushProperty, view.FindResource("LbSilverStrokeBrush")),
                    new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 -10 40 0 #1AB6A0FF")),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("bronze").Descendant().OfType<Border>().Class("pedestal"))
            {
                Setters =
                {
                    new Setter(Layoutable.MinHeightProperty, 78d),
                    new Setter(Border.BackgroundProperty, view.FindResource("LbBronzePedestalBrush")),
                    new Setter(Border.BorderBrushProperty, view.FindResource("LbBronzeStrokeBrush")),
                    new Setter(Border.BoxShadowProperty, BoxShadows.Parse("0 -10 40 0 #1AB6A0FF")),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("gold").Descendant().OfType<Border>().Class("rank-chip"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, view.FindResource("LbGoldChipBrush")),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("silver").Descendant().OfType<Border>().Class("rank-chip"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, view.FindResource("LbSilverChipBrush")),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("bronze").Descendant().OfType<Border>().Class("rank-chip"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, view.FindResource("LbBronzeChipBrush")),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<SvgImage>().Class("podium-trophy"))
            {
                Setters =
                {
                    new Setter(Visual.IsVisibleProperty, false),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("gold").Descendant().OfType<SvgImage>().Class("podium-trophy"))
            {
                Setters =
                {
                    new Setter(Visual.IsVisibleProperty, true),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("podium-name"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 14d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale100").ProvideValue(sp)),
                    new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center),
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("podium-score"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 16d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050").ProvideValue(sp)),
                    new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<ContentControl>().Class("gold").Descendant().OfType<TextBlock>().Class("podium-score"))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushWarning300").ProvideValue(sp)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("podium-hands"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale200").ProvideValue(sp)),
                    new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center),
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("col-header"))
            {
                Setters =
                {
                    new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFF)),
                    new Setter(Border.BorderThicknessProperty, new Thickness(1, 0, 1, 0)),
                    new Setter(Decorator.PaddingProperty, new Thickness(12, 0, 12, 0)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("col-label"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale400").ProvideValue(sp)),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("lb-row"))
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, view.FindResource("LbPanelBrush")),
                    new Setter(Border.CornerRadiusProperty, new CornerRadius(12)),
                    new Setter(Decorator.PaddingProperty, new Thickness(12)),
                    new Setter(Layoutable.MinHeightProperty, 48d),
                    new Setter(Border.BorderThicknessProperty, new Thickness(1)),
                    new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0x00FFFFFF)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("lb-row").Class("current"))
            {
                Setters =
                {
                    new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale600").ProvideValue(sp)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("cell-rank"))
            {
                Setters =
                {
                    new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 16d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale400").ProvideValue(sp)),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("small"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 14d),
                        },
                    },
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("cell-name"))
            {
                Setters =
                {
                    new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 16d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050").ProvideValue(sp)),
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("small"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 14d),
                        },
                    },
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("cell-value"))
            {
                Setters =
                {
                    new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 16d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale100").ProvideValue(sp)),
                    new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right),
                    new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("small"))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontSizeProperty, 14d),
                        },
                    },
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("cell-hands"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale400").ProvideValue(sp)),
                    new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("stat-label"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale400").ProvideValue(sp)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("stat-value"))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                    new Setter(TextBlock.FontSizeProperty, 28d),
                    new Setter(TextBlock.FontWeightProperty, FontWeight.Bold),
                    new Setter(TextBlock.LetterSpacingProperty, -0.616),
                    new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050").ProvideValue(sp)),
                },
            });

            view.Styles.Add(new Style(x => x.OfType<Border>().Class("lb-footer"))
            {
                Setters =
                {
                    new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
                    new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale900").ProvideValue(sp)),
                    new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushGreyscale700").ProvideValue(sp)),
                    new Setter(Border.BorderThicknessProperty, new Thickness(0, 1, 0, 0)),
                    new Setter(Decorator.PaddingProperty, new Thickness(24, 16, 24, 16)),
                },
                Children =
                {
                    new Style(x => x.Nesting().Class("small"))
                    {
                        Setters =
                        {
                            new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800").ProvideValue(sp)),
                            new Setter(Decorator.PaddingProperty, new Thickness(16, 12, 16, 12)),
                        },
                    },
                },
            });

            var rootGrid = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,*,Auto"),
            };
            view.Content = rootGrid;

            var header = new Grid
            {
                Margin = new Thickness(12, 8, 12, 0),
            };
            rootGrid.Children.Add(header);
            Grid.SetRow(header, 0);
            header.Bind(Visual.IsVisibleProperty, new IsSmallSizeExtension().ProvideValue(sp));

            var backButton = new BackButton
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
            };
            header.Children.Add(backButton);
            backButton.Classes.Add("s");
            backButton.Bind(Button.CommandProperty, new Binding("BackCommand"));

            var headerTitle = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Text = "Leaderboard Drills",
            };
            header.Children.Add(headerTitle);
            headerTitle.Classes.Add("h5");

            var scrollViewer = new ScrollViewer();
            rootGrid.Children.Add(scrollViewer);
            Grid.SetRow(scrollViewer, 1);

            var page = new StackPanel
            {
                MaxWidth = 1044,
            };
            scrollViewer.Content = page;
            page.Bind(Layoutable.MarginProperty, new ResponsiveThicknessExtension { Default = new Thickness(24, 24, 24, 32), Small = new Thickness(16, 12, 16, 16) }.ProvideValue(sp));
            page.Bind(StackPanel.SpacingProperty, new ResponsiveDoubleExtension { Default = 32d, Small = 16d }.ProvideValue(sp));

            var titleRow = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            };
            page.Children.Add(titleRow);

            var pageTitle = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
            };
            titleRow.Children.Add(pageTitle);
            pageTitle.Classes.Add("h1");
            pageTitle.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(sp));
            pageTitle.Text = "Leaderboard Drills";

            var libraryPicker = new ComboBox();
            titleRow.Children.Add(libraryPicker);
            libraryPicker.Bind(Grid.ColumnProperty, new ResponsiveIntExtension { Default = 1, Small = 0 }.ProvideValue(sp));
            libraryPicker.Bind(Grid.ColumnSpanProperty, new ResponsiveIntExtension { Default = 1, Small = 2 }.ProvideValue(sp));
            libraryPicker.Classes.Add("m");
            libraryPicker.Classes.Add("lb-select");
            libraryPicker.DisplayMemberBinding = new Binding("Display");
            libraryPicker.Bind(InputElement.IsEnabledProperty, new Binding("!IsLoadingLibrary"));
            libraryPicker.Bind(ItemsControl.ItemsSourceProperty, new Binding("SimLibraries"));
            libraryPicker.PlaceholderText = "Loading drills packages...";
            libraryPicker.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedSimLibrary"));

            var contentGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                ColumnSpacing = 20,
                RowDefinitions = new RowDefinitions("Auto,Auto"),
                RowSpacing = 16,
            };
            page.Children.Add(contentGrid);

            var leftColumn = new StackPanel();
            contentGrid.Children.Add(leftColumn);
            Grid.SetRow(leftColumn, 0);
            Grid.SetColumn(leftColumn, 0);
            leftColumn.Bind(Grid.ColumnSpanProperty, new ResponsiveIntExtension { Default = 1, Small = 2 }.ProvideValue(sp));
            leftColumn.Bind(Layoutable.MinWidthProperty, new ResponsiveDoubleExtension { Default = 406d, Small = 0d }.ProvideValue(sp));
            leftColumn.Bind(Layoutable.MaxWidthProperty, new ResponsiveDoubleExtension { Default = 406d, Small = 100000d }.ProvideValue(sp));
            leftColumn.Spacing = 24;

            var podiumHost = new Border();
            leftColumn.Children.Add(podiumHost);
            podiumHost.Classes.Add("podium-host");

            var podiumStack = new StackPanel
            {
                Spacing = 16,
            };
            podiumHost.Child = podiumStack;

            var leaderboardTitle = new TextBlock();
            podiumStack.Children.Add(leaderboardTitle);
            leaderboardTitle.Classes.Add("card-title");
            leaderboardTitle.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(sp));
            leaderboardTitle.Bind(TextBlock.TextProperty, new Binding("SelectedLeaderboard.Display"));
            leaderboardTitle.TextTrimming = TextTrimming.CharacterEllipsis;

            var podium = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,*,*"),
                ColumnSpacing = 8,
            };
            podiumStack.Children.Add(podium);

            var silverColumn = new ContentControl
            {
                VerticalAlignment = VerticalAlignment.Bottom,
            };
            podium.Children.Add(silverColumn);
            Grid.SetColumn(silverColumn, 0);
            silverColumn.Classes.Add("silver");
            silverColumn.Bind(ContentControl.ContentProperty, new Binding("Podium2.PlayerDisplay"));
            silverColumn.ContentTemplate = (IDataTemplate?)view.FindResource("PodiumColumn");

            var goldColumn = new ContentControl
            {
                VerticalAlignment = VerticalAlignment.Bottom,
            };
            podium.Children.Add(goldColumn);
            Grid.SetColumn(goldColumn, 1);
            goldColumn.Classes.Add("gold");
            goldColumn.Bind(ContentControl.ContentProperty, new Binding("Podium1.PlayerDisplay"));
            goldColumn.ContentTemplate = (IDataTemplate?)view.FindResource("PodiumColumn");

            var bronzeColumn = new ContentControl
            {
                VerticalAlignment = VerticalAlignment.Bottom,
            };
            podium.Children.Add(bronzeColumn);
            Grid.SetColumn(bronzeColumn, 2);
            bronzeColumn.Classes.Add("bronze");
            bronzeColumn.Bind(ContentControl.ContentProperty, new Binding("Podium3.PlayerDisplay"));
            bronzeColumn.ContentTemplate = (IDataTemplate?)view.FindResource("PodiumColumn");

            var standingCard = new Border
            {
                Padding = new Thickness(24),
            };
            leftColumn.Children.Add(standingCard);
            standingCard.Classes.Add("lb-card");
            standingCard.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(sp));

            var standingStack = new StackPanel
            {
                Spacing = 16,
            };
            standingCard.Child = standingStack;

            var standingTitle = new TextBlock
            {
                Text = "Your standing",
            };
            standingStack.Children.Add(standingTitle);
            standingTitle.Classes.Add("card-title");

            var standingStats = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,*,*"),
            };
            standingStack.Children.Add(standingStats);
            standingStats.Bind(Visual.IsVisibleProperty, new Binding("CurrentPlayerRow") { Converter = ObjectConverters.IsNotNull });

            var rankStat = new StackPanel
            {
                Spacing = 4,
            };
            standingStats.Children.Add(rankStat);
            Grid.SetColumn(rankStat, 0);

            var rankLabel = new TextBlock
            {
                Text = "Rank",
            };
            rankStat.Children.Add(rankLabel);
            rankLabel.Classes.Add("stat-label");

            var rankValue = new TextBlock();
            rankStat.Children.Add(rankValue);
            rankValue.Classes.Add("stat-value");
            rankValue.Bind(TextBlock.TextProperty, new Binding("CurrentPlayerRow.RankDisplay") { StringFormat = "#{0}" });

            var scoreStat = new StackPanel
            {
                Spacing = 4,
            };
            standingStats.Children.Add(scoreStat);
            Grid.SetColumn(scoreStat, 1);

            var scoreLabel = new TextBlock
            {
                Text = "Score",
            };
            scoreStat.Children.Add(scoreLabel);
            scoreLabel.Classes.Add("stat-label");

            var scoreValue = new TextBlock();
            scoreStat.Children.Add(scoreValue);
            scoreValue.Classes.Add("stat-value");
            scoreValue.Bind(TextBlock.TextProperty, new Binding("CurrentPlayerRow.Score") { StringFormat = "{0:0.##}" });

            var handsStat = new StackPanel
            {
                Spacing = 4,
            };
            standingStats.Children.Add(handsStat);
            Grid.SetColumn(handsStat, 2);

            var handsLabel = new TextBlock
            {
                Text = "Hands",
            };
            handsStat.Children.Add(handsLabel);
            handsLabel.Classes.Add("stat-label");

            var handsValue = new TextBlock();
            handsStat.Children.Add(handsValue);
            handsValue.Classes.Add("stat-value");
            handsValue.Bind(TextBlock.TextProperty, new Binding("CurrentPlayerRow.Hands"));

            var noStandingHint = new TextBlock();
            standingStack.Children.Add(noStandingHint);
            noStandingHint.Classes.Add("col-label");
            noStandingHint.Bind(Visual.IsVisibleProperty, new Binding("CurrentPlayerRow") { Converter = ObjectConverters.IsNull });
            noStandingHint.Text = "Play a leaderboard drill to take a place on this board.";
            noStandingHint.TextWrapping = TextWrapping.Wrap;

            var rightColumn = new StackPanel();
            contentGrid.Children.Add(rightColumn);
            rightColumn.Bind(Grid.RowProperty, new ResponsiveIntExtension { Default = 0, Small = 1 }.ProvideValue(sp));
            rightColumn.Bind(Grid.ColumnProperty, new ResponsiveIntExtension { Default = 1, Small = 0 }.ProvideValue(sp));
            rightColumn.Bind(Grid.ColumnSpanProperty, new ResponsiveIntExtension { Default = 1, Small = 2 }.ProvideValue(sp));
            rightColumn.Spacing = 16;

            var columnHeader = new Border();
            rightColumn.Children.Add(columnHeader);
            columnHeader.Classes.Add("col-header");

            var columnHeaderGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("40,*,Auto,56"),
            };
            columnHeader.Child = columnHeaderGrid;

            var rankHeader = new TextBlock
            {
                Text = "Rank",
            };
            columnHeaderGrid.Children.Add(rankHeader);
            Grid.SetColumn(rankHeader, 0);
            rankHeader.Classes.Add("col-label");

            var nameHeader = new TextBlock
            {
                Text = "Name",
            };
            columnHeaderGrid.Children.Add(nameHeader);
            Grid.SetColumn(nameHeader, 1);
            nameHeader.Classes.Add("col-label");

            var handsHeader = new TextBlock
            {
                Margin = new Thickness(0, 0, 16, 0),
            };
            columnHeaderGrid.Children.Add(handsHeader);
            Grid.SetColumn(handsHeader, 2);
            handsHeader.Classes.Add("col-label");
            handsHeader.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(sp));
            handsHeader.Text = "Hands";

            var scoreHeader = new TextBlock
            {
                Text = "Score",
                TextAlignment = TextAlignment.Right,
            };
            columnHeaderGrid.Children.Add(scoreHeader);
            Grid.SetColumn(scoreHeader, 3);
            scoreHeader.Classes.Add("col-label");

            var board = new ItemsControl();
            rightColumn.Children.Add(board);
            board.Bind(ItemsControl.ItemsSourceProperty, new Binding("LeaderboardRows"));
            board.ItemsPanel = new FuncTemplate<Panel?>(() => (Panel?)Builders.BuildBoardItemsPanel(sp));
            board.ItemTemplate = new FuncDataTemplate<LeaderboardDisplayItem>((_, _) => (Control?)Builders.BuildBoardRowTemplate(sp));

            var currentPlayerRow = new ContentControl();
            rightColumn.Children.Add(currentPlayerRow);
            currentPlayerRow.Bind(ContentControl.ContentProperty, new Binding("CurrentPlayerRow.PlayerDisplay"));
            currentPlayerRow.ContentTemplate = (IDataTemplate?)view.FindResource("CurrentPlayerRow");
            currentPlayerRow.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding("CurrentPlayerRow") { Converter = ObjectConverters.IsNotNull },
                    new CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder()
                        .Self()
                        .Property((global::Avalonia.Data.Core.IPropertyInfo)ResponsiveSizing.IsSmallSizeProperty, global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Build()),
                },
            });

            var footer = new Border();
            rootGrid.Children.Add(footer);
            Grid.SetRow(footer, 2);
            footer.Classes.Add("lb-footer");

            var footerGrid = new Grid
            {
                MaxWidth = 1044,
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
            };
            footer.Child = footerGrid;

            var footerBackButton = new SolidButton();
            footerGrid.Children.Add(footerBackButton);
            Grid.SetColumn(footerBackButton, 0);
            footerBackButton.Classes.Add("l");
            footerBackButton.Classes.Add("secondary");
            footerBackButton.Bind(Button.CommandProperty, new Binding("BackCommand"));
            footerBackButton.Bind(Visual.IsVisibleProperty, new IsNotSmallSizeExtension().ProvideValue(sp));

            var backContent = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8,
            };
            footerBackButton.Content = backContent;

            var backIcon = new SingleToneSvg(sp)
            {
                Width = 16,
                Height = 16,
                VerticalAlignment = VerticalAlignment.Center,
                InheritForeground = true,
                Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-left.svg",
            };
            backContent.Children.Add(backIcon);

            var backText = new TextBlock
            {
                Text = "Back",
            };
            backContent.Children.Add(backText);

            var signInButton = new SolidButton();
            footerGrid.Children.Add(signInButton);
            signInButton.Bind(Grid.ColumnProperty, new ResponsiveIntExtension { Default = 2, Small = 0 }.ProvideValue(sp));
            signInButton.Bind(Grid.ColumnSpanProperty, new ResponsiveIntExtension { Default = 1, Small = 3 }.ProvideValue(sp));
            signInButton.Bind(Layoutable.HorizontalAlignmentProperty, new ResponsiveHorizontalAlignmentExtension { Default = HorizontalAlignment.Right, Small = HorizontalAlignment.Stretch }.ProvideValue(sp));
            signInButton.Classes.Add("l");
            signInButton.Classes.Add("primary");
            signInButton.Bind(Button.CommandProperty, new Binding("LoginCommand"));
            signInButton.Content = "Sign in";
            signInButton.Bind(Visual.IsVisibleProperty, new Binding("!IsLoggedIn"));

            var playButton = new SolidButton();
            footerGrid.Children.Add(playButton);
            playButton.Bind(Grid.ColumnProperty, new ResponsiveIntExtension { Default = 2, Small = 0 }.ProvideValue(sp));
            playButton.Bind(Grid.ColumnSpanProperty, new ResponsiveIntExtension { Default = 1, Small = 3 }.ProvideValue(sp));
            playButton.Bind(Layoutable.HorizontalAlignmentProperty, new ResponsiveHorizontalAlignmentExtension { Default = HorizontalAlignment.Right, Small = HorizontalAlignment.Stretch }.ProvideValue(sp));
            playButton.Classes.Add("l");
            playButton.Classes.Add("primary");
            playButton.Bind(Button.CommandProperty, new Binding("PlayCommand"));
            playButton.Content = "Play Now";
            playButton.Bind(Visual.IsVisibleProperty, new Binding("IsLoggedIn"));

            NameScope.SetNameScope(view, nameScope);
            nameScope.Complete();
        }
    }
}
