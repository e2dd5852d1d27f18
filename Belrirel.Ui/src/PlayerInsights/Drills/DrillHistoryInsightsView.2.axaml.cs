/*
 * Builds the drill history insights page in code as a scrollable, width-capped column of headers,
 * a date range picker, a score summary card and a paged table of days, with each value bound by
 * path to the data context. The layout adapts to a small size class. Paired builders produce
 * compact and wide versions of the header, range picker and navigation, and IsSmall on one versus
 * IsNotSmall on the other decides which is shown. Brushes and templates are registered as deferred
 * resources before any style or control is built, because both look keys up through
 * StaticResource. Every responsive binding passes through Provide, which reuses the single
 * _context as the service provider, so its target fields are rewritten just before each
 * ProvideValue call.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillHistoryInsightsView : UserControl
{
    /// <summary>
    /// Shared, mutable service provider passed to the markup extensions and to every SingleToneSvg.
    /// Its base URI is this view's own avares address, and Provide overwrites its target fields on
    /// each use, so it only ever holds the most recent target.
    /// </summary>
    private readonly LayoutContext _context =
        new(new Uri("avares://Belrirel.Ui/Features/PlayerInsights/Drills/DrillHistoryInsightsView.axaml"));

    public DrillHistoryInsightsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Order matters here. The deferred resources go in first because AddStyles and the Build
    /// methods resolve them through StaticResource. The name scope is attached and completed only
    /// after the whole tree exists, and only the name root is registered in it.
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();
        Name = "root";
        nameScope.Register("root", this);
        ViewportInsets.SetSafeAreaEdges(this, ViewportInsetEdges.Bottom);

        Resources.AddDeferred("BrushInsightsSurface", BuildInsightsSurfaceBrush);
        Resources.AddDeferred("BrushHistoryHeader", BuildHistoryHeaderBrush);
        Resources.AddDeferred("RangeOptionTemplate", BuildRangeOptionTemplate);
        Resources.AddDeferred("DayRowTemplate", BuildDayRowTemplate);

        AddStyles();

        var scrollViewer = new ScrollViewer();
        ScrollBarOptions.SetPlacement(scrollViewer, ScrollBarPlacement.Overlay);
        scrollViewer.Content = BuildPage();
        Content = new Grid { Children = { scrollViewer } };

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Registers six class-keyed styles on this view. Each one sets the wide appearance plus the
    /// ResponsiveSizing class setter, and a nested style on the small class overrides padding,
    /// height, background or placement. Brush values are looked up once, right now, so a key that
    /// cannot be found becomes a null setter value.
    /// </summary>
    private void AddStyles()
    {
        Styles.Add(new Style(x => x.OfType<Border>().Class("perf-card"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, StaticResource("BrushPurple900")),
                new Setter(Border.BorderBrushProperty, StaticResource("BrushPurple800")),
                new Setter(Border.BorderThicknessProperty, new Thickness(2)),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(16)),
                new Setter(Decorator.PaddingProperty, new Thickness(24)),
                new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
            },
            Children =
            {
                new Style(x => x.Nesting().Class("small"))
                {
                    // In the small class the card padding drops from 24 to 16 on every side.
                    Setters = { new Setter(Decorator.PaddingProperty, new Thickness(16)) },
                },
            },
        });

        // By default the stats grid sits in column 1, beside the score, in the summary card's
        // two-column grid. The nested small style moves it to row 1 and spans both columns, so it
        // drops below the score.
        Styles.Add(new Style(x => x.OfType<UniformGrid>().Class("perf-stats"))
        {
            Setters =
            {
                new Setter(Grid.ColumnProperty, 1),
                new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
            },
            Children =
            {
                new Style(x => x.Nesting().Not(y => y.Class("small")))
                {
                    // The width is clamped only outside the small class. At the 480 maximum, with
                    // 8 px column spacing, each of the four cells gets (480 − 3 × 8) / 4 = 114 px.
                    Setters =
                    {
                        new Setter(Layoutable.MinWidthProperty, 400d),
                        new Setter(Layoutable.MaxWidthProperty, 480d),
                    },
                },
                new Style(x => x.Nesting().Class("small"))
                {
                    Setters =
                    {
                        new Setter(Grid.RowProperty, 1),
                        new Setter(Grid.ColumnProperty, 0),
                        new Setter(Grid.ColumnSpanProperty, 2),
                    },
                },
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("perf-stat-cell"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, StaticResource("BrushPurple800")),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(12)),
                new Setter(Decorator.PaddingProperty, new Thickness(16, 12)),
                new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
            },
            Children =
            {
                new Style(x => x.Nesting().Class("small"))
                {
                    // In the small class, stat cell padding tightens from 16 by 12 to 8 on all
                    // sides.
                    Setters = { new Setter(Decorator.PaddingProperty, new Thickness(8)) },
                },
            },
        });

        // The border uses the deferred BrushInsightsSurface, which resolves from this view's own
        // resources because it is registered before the styles.
        Styles.Add(new Style(x => x.OfType<Border>().Class("history-card"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, StaticResource("BrushGreyscale800")),
                new Setter(Border.BorderBrushProperty, StaticResource("BrushInsightsSurface")),
                new Setter(Border.BorderThicknessProperty, new Thickness(2)),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(16)),
                new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
            },
            Children =
            {
                new Style(x => x.Nesting().Class("small"))
                {
                    // In the small class the card chrome is removed: the background becomes
                    // transparent and the border thickness goes to zero, leaving only the rows'
                    // own top separators.
                    Setters =
                    {
                        new Setter(Border.BackgroundProperty, Brushes.Transparent),
                        new Setter(Border.BorderThicknessProperty, new Thickness(0)),
                    },
                },
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("history-header"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, StaticResource("BrushHistoryHeader")),
                new Setter(Layoutable.MinHeightProperty, 80d),
                new Setter(Decorator.PaddingProperty, new Thickness(24, 0)),
                new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
            },
            Children =
            {
                new Style(x => x.Nesting().Class("small"))
                {
                    // In the small class the header drops its background, its minimum height
                    // shrinks from 80 to 32, and its side padding goes from 24 to 4.
                    Setters =
                    {
                        new Setter(Border.BackgroundProperty, Brushes.Transparent),
                        new Setter(Layoutable.MinHeightProperty, 32d),
                        new Setter(Decorator.PaddingProperty, new Thickness(4, 0)),
                    },
                },
            },
        });

        // Each row draws only a 1 px top border as a separator. Its minimum height of 80 matches
        // the FixedHeightRowPanel item height set in BuildHistoryCard.
        Styles.Add(new Style(x => x.OfType<Border>().Class("history-row"))
        {
            Setters =
            {
                new Setter(Border.BorderBrushProperty, StaticResource("BrushInsightsSurface")),
                new Setter(Border.BorderThicknessProperty, new Thickness(0, 1, 0, 0)),
                new Setter(Layoutable.MinHeightProperty, 80d),
                new Setter(Decorator.PaddingProperty, new Thickness(24, 0)),
                new Setter(ResponsiveSizing.BindClassesProperty, ResponsiveSizeClassSetters.Small),
            },
            Children =
            {
                new Style(x => x.Nesting().Class("small"))
                {
                    // The small minimum height of 33 likewise matches the small item height of 33
                    // used by the row panel.
                    Setters =
                    {
                        new Setter(Layoutable.MinHeightProperty, 33d),
                        new Setter(Decorator.PaddingProperty, new Thickness(4, 0)),
                    },
                },
            },
        });
    }

    /// <summary>
    /// Stacks all sections from top to bottom. Both the compact and the wide versions are added and
    /// are hidden by size bindings, so this order is the display order of whichever ones are
    /// visible. A MaxWidth of 1044 caps the column on wide windows.
    /// </summary>
    private StackPanel BuildPage()
    {
        var page = new StackPanel { MaxWidth = 1044 };
        // The margin switches between 24,24,24,48 and 16,8,16,24 by size class, and the spacing
        // switches between 24 and 16 on the next line.
        page.Bind(Layoutable.MarginProperty,
            ResponsiveThickness(new Thickness(24, 24, 24, 48), new Thickness(16, 8, 16, 24), page, Layoutable.MarginProperty));
        page.Bind(StackPanel.SpacingProperty, ResponsiveDouble(24, 16, page, StackPanel.SpacingProperty));

        page.Children.Add(BuildCompactHeader());
        page.Children.Add(BuildBreadcrumb());
        // The warning sits between the navigation and the wide header, and takes space only while
        // a warning object exists.
        page.Children.Add(BuildWarning());
        page.Children.Add(BuildWideHeader());
        page.Children.Add(BuildCompactRangePicker());
        page.Children.Add(BuildSummaryCard());
        page.Children.Add(BuildHistoryCard());
        page.Children.Add(BuildBackButton());
        return page;
    }

    /// <summary>
    /// Compact title bar, visible only in the small class. The back button and the title share one
    /// grid cell, aligned left and centre, so the title stays centred whatever the button's width.
    /// </summary>
    private Grid BuildCompactHeader()
    {
        var header = new Grid();
        header.Bind(Visual.IsVisibleProperty, IsSmall(header, Visual.IsVisibleProperty));

        var backButton = new BackButton
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            Classes = { "xs" },
        };
        // This is the same BackCommand path that the wide button in BuildBackButton binds, so both
        // versions run one command.
        backButton.Bind(Button.CommandProperty, new Binding("BackCommand"));
        header.Children.Add(backButton);

        header.Children.Add(new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Classes = { "h5" },
            [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale050"),
            Text = "Drill History",
        });
        return header;
    }

    private Breadcrumb BuildBreadcrumb()
    {
        var breadcrumb = new Breadcrumb();
        // The command and the items come from the nearest RouteContainer ancestor rather than from
        // the data context.
        breadcrumb.Bind(Breadcrumb.CommandProperty, FromRouteContainer("NavigateCommand"));
        breadcrumb.Bind(Visual.IsVisibleProperty, IsNotSmall(breadcrumb, Visual.IsVisibleProperty));
        breadcrumb.Bind(ItemsControl.ItemsSourceProperty, FromRouteContainer("Breadcrumbs"));
        return breadcrumb;
    }

    private StackPanel BuildWarning()
    {
        var warning = new StackPanel { Spacing = 4 };
        // The whole block is hidden while DataState.Warning is null. The title and the message
        // bind through that same object.
        warning.Bind(Visual.IsVisibleProperty, new Binding("DataState.Warning") { Converter = ObjectConverters.IsNotNull });

        var badge = new BadgeStatus { Classes = { "warning", "m" } };
        badge.Bind(BadgeStatus.TextProperty, new Binding("DataState.Warning.Title"));
        warning.Children.Add(badge);

        var message = new TextBlock
        {
            Classes = { "caption" },
            [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale400"),
            TextWrapping = TextWrapping.Wrap,
        };
        message.Bind(TextBlock.TextProperty, new Binding("DataState.Warning.Message"));
        warning.Children.Add(message);
        return warning;
    }

    /// <summary>
    /// Wide header: the icon tile and the title text fill the star column, and the range controls
    /// sit right-aligned in the auto column.
    /// </summary>
    private Grid BuildWideHeader()
    {
        var header = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        header.Bind(Visual.IsVisibleProperty, IsNotSmall(header, Visual.IsVisibleProperty));

        var icon = new SingleToneSvg(_context)
        {
            Width = 32,
            Height = 24,
            Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/bottom-nav-controller.svg",
            [SingleToneSvg.StrokeProperty] = StaticResource("BrushGreyscale300"),
        };

        var subtitle = new TextBlock
        {
            Classes = { "body" },
            [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale400"),
        };
        subtitle.Bind(TextBlock.TextProperty, new Binding("Subtitle"));

        header.Children.Add(new StackPanel
        {
            [Grid.ColumnProperty] = 0,
            Orientation = Orientation.Horizontal,
            Spacing = 18,
            Children =
            {
                new Border
                {
                    Width = 64,
                    Height = 64,
                    [Border.BackgroundProperty] = StaticResource("BrushInsightsSurface"),
                    CornerRadius = new CornerRadius(16),
                    Child = icon,
                },
                new StackPanel
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Spacing = 4,
                    Children =
                    {
                        new TextBlock
                        {
                            Classes = { "h2" },
                            [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale050"),
                            Text = "Drills history",
                        },
                        subtitle,
                    },
                },
            },
        });

        // The From and To pickers appear only while IsCustomRange is true. BuildCompactRangePicker
        // binds a second pair to the same StartDate and EndDate paths, so both versions show the
        // same range.
        var customRange = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            Orientation = Orientation.Horizontal,
            Spacing = 12,
            Children =
            {
                BuildDateField("From", BuildStartDatePicker()),
                BuildDateField("To", BuildEndDatePicker()),
            },
        };
        customRange.Bind(Visual.IsVisibleProperty, new Binding("IsCustomRange"));

        header.Children.Add(new StackPanel
        {
            [Grid.ColumnProperty] = 1,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Spacing = 12,
            Children =
            {
                BuildRangeComboBox(HorizontalAlignment.Right),
                customRange,
            },
        });
        return header;
    }

    /// <summary>
    /// Small-class counterpart of the wide header's range controls. Here the date fields stretch
    /// across two equal star columns instead of sitting side by side at their natural width.
    /// </summary>
    private StackPanel BuildCompactRangePicker()
    {
        var picker = new StackPanel { Spacing = 12 };
        picker.Bind(Visual.IsVisibleProperty, IsSmall(picker, Visual.IsVisibleProperty));
        picker.Children.Add(BuildRangeComboBox(HorizontalAlignment.Left));

        var startPicker = BuildStartDatePicker();
        startPicker.HorizontalAlignment = HorizontalAlignment.Stretch;
        var startField = BuildDateField("From", startPicker);
        Grid.SetColumn(startField, 0);

        var endPicker = BuildEndDatePicker();
        endPicker.HorizontalAlignment = HorizontalAlignment.Stretch;
        var endField = BuildDateField("To", endPicker);
        Grid.SetColumn(endField, 1);

        var customRange = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,*"),
            ColumnSpacing = 12,
            Children = { startField, endField },
        };
        customRange.Bind(Visual.IsVisibleProperty, new Binding("IsCustomRange"));
        picker.Children.Add(customRange);
        return picker;
    }

    /// <summary>
    /// Called once for each layout version. Both combo boxes bind SelectedRangeIndex, so a choice
    /// made in one shows in the other through the data context.
    /// </summary>
    private ComboBox BuildRangeComboBox(HorizontalAlignment alignment)
    {
        var comboBox = new ComboBox
        {
            HorizontalAlignment = alignment,
            ItemTemplate = (IDataTemplate?)StaticResource("RangeOptionTemplate"),
        };
        comboBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("RangeOptions"));
        comboBox.Bind(SelectingItemsControl.SelectedIndexProperty, new Binding("SelectedRangeIndex"));
        // This local style binds each item's IsEnabled to the negation of its own option's
        // IsDisabled, so disabled options stay listed but cannot be selected.
        comboBox.Styles.Add(new Style(x => x.OfType<ComboBoxItem>())
        {
            Setters = { new Setter(InputElement.IsEnabledProperty, new Binding("!IsDisabled")) },
        });
        return comboBox;
    }

    private StackPanel BuildDateField(string label, BelrirelDatePicker picker)
    {
        return new StackPanel
        {
            Spacing = 4,
            Children =
            {
                new TextBlock
                {
                    Classes = { "label-s" },
                    [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale400"),
                    Text = label,
                },
                picker,
            },
        };
    }

    /// <summary>
    /// The start picker is capped by MaxStartDate and has no lower bound.
    /// </summary>
    private static BelrirelDatePicker BuildStartDatePicker()
    {
        var picker = new BelrirelDatePicker { Watermark = "Start date" };
        picker.Bind(BelrirelDatePicker.MaxDateProperty, new Binding("MaxStartDate"));
        picker.Bind(BelrirelDatePicker.SelectedDateProperty, new Binding("StartDate"));
        return picker;
    }

    /// <summary>
    /// The end picker takes both of its bounds, MinEndDate and MaxEndDate, from the data context.
    /// </summary>
    private static BelrirelDatePicker BuildEndDatePicker()
    {
        var picker = new BelrirelDatePicker { Watermark = "End date" };
        picker.Bind(BelrirelDatePicker.MaxDateProperty, new Binding("MaxEndDate"));
        picker.Bind(BelrirelDatePicker.MinDateProperty, new Binding("MinEndDate"));
        picker.Bind(BelrirelDatePicker.SelectedDateProperty, new Binding("EndDate"));
        return picker;
    }

    /// <summary>
    /// Score ring with title and trend on the left, and four stat cells on the right. In the small
    /// class the perf-stats style moves the cells to row 1, under the score.
    /// </summary>
    private Border BuildSummaryCard()
    {
        var ring = new ProgressRing();
        BindSizeClasses(ring, "l", "m");
        ring.Bind(ProgressRing.ProgressProperty, new Binding("ScoreProgress"));
        // ScoreTone chooses the ring colour through the ToneBrush converter.
        ring.Bind(ProgressRing.StrokeProperty, new Binding("ScoreTone") { Converter = DrillHistoryInsightsConverters.ToneBrush });
        ring.Bind(ProgressRing.TextProperty, new Binding("ScoreText"));

        var title = new TextBlock { [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale050") };
        BindSizeClasses(title, "h4", "caption");
        title.Bind(TextBlock.TextProperty, new Binding("SummaryTitle"));

        var trendText = new TextBlock();
        BindSizeClasses(trendText, "caption", "label-xs");
        // The trend text colour follows IsTrendUp through TrendBrush, while the two icons below
        // use the fixed green and error brushes.
        trendText.Bind(TextBlock.ForegroundProperty, new Binding("IsTrendUp") { Converter = DrillHistoryInsightsConverters.TrendBrush });
        trendText.Bind(TextBlock.TextProperty, new Binding("TrendText"));

        var trendUp = new SingleToneSvg(_context)
        {
            Width = 14,
            Height = 9,
            VerticalAlignment = VerticalAlignment.Center,
            Path = "avares://Belrirel.Ui/Assets/Icons/trend-up.svg",
            [SingleToneSvg.StrokeProperty] = StaticResource("BrushGreen500"),
        };
        trendUp.Bind(Visual.IsVisibleProperty, new Binding("IsTrendUp"));

        var trendDown = new SingleToneSvg(_context)
        {
            Width = 14,
            Height = 9,
            VerticalAlignment = VerticalAlignment.Center,
            Path = "avares://Belrirel.Ui/Assets/Icons/trend-down.svg",
            [SingleToneSvg.StrokeProperty] = StaticResource("BrushError400"),
        };
        // The icons bind to IsTrendUp and its negation, so exactly one of them shows whenever the
        // trend row is visible.
        trendDown.Bind(Visual.IsVisibleProperty, new Binding("!IsTrendUp"));

        var trend = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            Children = { trendText, trendUp, trendDown },
        };
        // When HasTrend is false, the text and both icons are hidden together.
        trend.Bind(Visual.IsVisibleProperty, new Binding("HasTrend"));

        var score = new StackPanel
        {
            [Grid.RowProperty] = 0,
            [Grid.ColumnProperty] = 0,
            VerticalAlignment = VerticalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 16,
            Children =
            {
                ring,
                new StackPanel
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Spacing = 4,
                    Children = { title, trend },
                },
            },
        };

        // There are four columns, one per stat, in both size classes; only the spacing and
        // placement change.
        var stats = new UniformGrid
        {
            Classes = { "perf-stats" },
            Columns = 4,
            Children =
            {
                BuildStatCell("DrillsText", "Drills"),
                BuildStatCell("BestText", "Best"),
                BuildStatCell("EvLossText", "EV loss"),
                BuildStatCell("StreakText", "Streak"),
            },
        };
        stats.Bind(UniformGrid.ColumnSpacingProperty, ResponsiveDouble(8, 4, stats, UniformGrid.ColumnSpacingProperty));

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 16,
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            Children = { score, stats },
        };
        // Row spacing is 0 when wide, because row 1 is empty then. In the small class the stats
        // occupy row 1 and get 16 px of space above them.
        grid.Bind(Grid.RowSpacingProperty, ResponsiveDouble(0, 16, grid, Grid.RowSpacingProperty));

        return new Border { Classes = { "perf-card" }, Child = grid };
    }

    /// <summary>
    /// One stat tile: the value bound from valuePath over a fixed label. The value uses h5 or
    /// caption and the label uses label-s or label-xs, depending on size class.
    /// </summary>
    private Border BuildStatCell(string valuePath, string label)
    {
        var value = new TextBlock { [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale050") };
        BindSizeClasses(value, "h5", "caption");
        value.Bind(TextBlock.TextProperty, new Binding(valuePath));

        var caption = new TextBlock
        {
            [TextBlock.ForegroundProperty] = StaticResource("BrushPurple200"),
            Text = label,
        };
        BindSizeClasses(caption, "label-s", "label-xs");

        return new Border
        {
            Classes = { "perf-stat-cell" },
            Child = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Children = { value, caption },
            },
        };
    }

    /// <summary>
    /// Table card that stacks a title, the column header, one row per item in Days, an empty-state
    /// row and a Load More bar, in that order.
    /// </summary>
    private Border BuildHistoryCard()
    {
        var title = new TextBlock
        {
            Margin = new Thickness(24),
            Classes = { "h4" },
            [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale050"),
            Text = "Drills history",
        };
        title.Bind(Visual.IsVisibleProperty, IsNotSmall(title, Visual.IsVisibleProperty));

        var columns = new Grid { VerticalAlignment = VerticalAlignment.Center };
        // The star weights 20, 14, 14 and 40 add up to 88. Once the auto column has its width, 880
        // px of remaining space splits into 200, 140, 140 and 400, and the Day column never
        // shrinks below 88 px.
        columns.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(20, GridUnitType.Star)) { MinWidth = 88 });
        columns.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(14, GridUnitType.Star)));
        columns.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(14, GridUnitType.Star)));
        columns.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(40, GridUnitType.Star)));
        // This auto column joins the ViewColumn shared size group. The header puts nothing in it,
        // so its width comes from other grids in the same scope that use the group.
        columns.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto) { SharedSizeGroup = "ViewColumn" });
        columns.Children.Add(BuildColumnHeader("Day", 0));
        columns.Children.Add(BuildColumnHeader("Drills", 1));
        columns.Children.Add(BuildColumnHeader("Best", 2));
        columns.Children.Add(BuildColumnHeader("EV loss", 3));
        var header = new Border { Classes = { "history-header" }, Child = columns };

        var rows = new FixedHeightRowPanel();
        // The item height of 80 or 33 matches the history-row minimum heights, so data rows and
        // the empty-state row stay the same height.
        rows.Bind(FixedHeightRowPanel.ItemHeightProperty, ResponsiveDouble(80, 33, rows, FixedHeightRowPanel.ItemHeightProperty));
        rows[FixedHeightRowPanel.ItemTemplateProperty] = StaticResource("DayRowTemplate");
        rows.Bind(FixedHeightRowPanel.ItemsSourceProperty, new Binding("Days"));

        var emptyText = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale400"),
        };
        BindSizeClasses(emptyText, "body", "label-xs");
        emptyText.Bind(TextBlock.TextProperty, new Binding("EmptyText"));
        var emptyRow = new Border { Classes = { "history-row" }, Child = emptyText };
        // The empty-state row appears only while HasDays is false, in place of the data rows.
        emptyRow.Bind(Visual.IsVisibleProperty, new Binding("!HasDays"));

        var loadMoreButton = new BorderlessButton
        {
            Margin = new Thickness(0, 8),
            HorizontalAlignment = HorizontalAlignment.Center,
            Classes = { "m" },
            Content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8,
                Children =
                {
                    new TextBlock { Text = "Load More" },
                    new SingleToneSvg(_context)
                    {
                        Width = 16,
                        Height = 9,
                        VerticalAlignment = VerticalAlignment.Center,
                        InheritForeground = true,
                        Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-down.svg",
                    },
                },
            },
        };
        loadMoreButton.Bind(Button.CommandProperty, new Binding("LoadMoreCommand"));

        var loadMore = new Border
        {
            [Border.BorderBrushProperty] = StaticResource("BrushInsightsSurface"),
            BorderThickness = new Thickness(0, 1, 0, 0),
            Child = loadMoreButton,
        };
        // The Load More bar shows only while CanLoadMore is true, and its top border matches the
        // row separators.
        loadMore.Bind(Visual.IsVisibleProperty, new Binding("CanLoadMore"));

        var content = new StackPanel { Children = { title, header, rows, emptyRow, loadMore } };
        // Makes this stack the scope for the ViewColumn group, so the last column lines up only
        // among grids inside this card.
        Grid.SetIsSharedSizeScope(content, true);

        return new Border { Classes = { "history-card" }, Child = content };
    }

    private TextBlock BuildColumnHeader(string text, int column)
    {
        var header = new TextBlock
        {
            [Grid.ColumnProperty] = column,
            [TextBlock.ForegroundProperty] = StaticResource("BrushGreyscale400"),
            Text = text,
        };
        BindSizeClasses(header, "label-s", "label-xs");
        return header;
    }

    /// <summary>
    /// Back button shown only outside the small class, at the foot of the page; in the small class
    /// the compact header carries the back action instead.
    /// </summary>
    private SolidButton BuildBackButton()
    {
        var backButton = new SolidButton
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            Classes = { "secondary", "l" },
            Content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8,
                Children =
                {
                    new SingleToneSvg(_context)
                    {
                        Width = 9,
                        Height = 14,
                        VerticalAlignment = VerticalAlignment.Center,
                        Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-left.svg",
                        [SingleToneSvg.StrokeProperty] = StaticResource("BrushGreyscale050"),
                    },
                    new TextBlock { Text = "Back" },
                },
            },
        };
        backButton.Bind(Button.CommandProperty, new Binding("BackCommand"));
        backButton.Bind(Visual.IsVisibleProperty, IsNotSmall(backButton, Visual.IsVisibleProperty));
        return backButton;
    }

    /// <summary>
    /// Builds a binding whose source is the nearest RouteContainer ancestor instead of the
    /// DataContext, so it yields no value while no such ancestor exists.
    /// </summary>
    private static Binding FromRouteContainer(string path)
    {
        return new Binding(path)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(RouteContainer) },
        };
    }

    /// <summary>
    /// Searches from this control outward first, then the application resources. Returns null when
    /// neither has the key or when there is no current application. The value is read once and is
    /// not tracked afterwards.
    /// </summary>
    private object? StaticResource(string key)
    {
        if (this.TryFindResource(key, out var value))
            return value;
        return Application.Current?.FindResource(key);
    }

    /// <summary>
    /// Gives one element two classes: notSmallClass while not small and smallClass while small. The
    /// text "class:" plus the class name is passed as the target property that the extension
    /// receives.
    /// </summary>
    private void BindSizeClasses(StyledElement target, string notSmallClass, string smallClass)
    {
        target.BindClass(notSmallClass, IsNotSmall(target, "class:" + notSmallClass), null);
        target.BindClass(smallClass, IsSmall(target, "class:" + smallClass), null);
    }

    /// <summary>
    /// Both helpers turn size-class markup extensions into bindings. The property argument is
    /// either an AvaloniaProperty or a class string from BindSizeClasses.
    /// </summary>
    private BindingBase IsSmall(AvaloniaObject target, object property) =>
        Provide(new IsSmallSizeExtension().ProvideValue, target, property);

    private BindingBase IsNotSmall(AvaloniaObject target, object property) =>
        Provide(new IsNotSmallSizeExtension().ProvideValue, target, property);

    /// <summary>
    /// Yields defaultValue outside the small class and smallValue inside it; for example, 24 and 16
    /// for the page spacing.
    /// </summary>
    private BindingBase ResponsiveDouble(double defaultValue, double smallValue, AvaloniaObject target, AvaloniaProperty property)
    {
        var extension = new ResponsiveDoubleExtension { Default = defaultValue, Small = smallValue };
        return Provide(extension.ProvideValue, target, property);
    }

    private BindingBase ResponsiveThickness(Thickness defaultValue, Thickness smallValue, AvaloniaObject target, AvaloniaProperty property)
    {
        var extension = new ResponsiveThicknessExtension { Default = defaultValue, Small = smallValue };
        return Provide(extension.ProvideValue, target, property);
    }

    /// <summary>
    /// Points the shared context at this target and property, then calls the extension at once. The
    /// extension has to read them during this call, because the next Provide overwrites both
    /// fields.
    /// </summary>
    private BindingBase Provide(Func<IServiceProvider, BindingBase> provideValue, AvaloniaObject target, object property)
    {
        _context.TargetObject = target;
        _context.TargetProperty = property;
        return provideValue(_context);
    }

    /// <summary>
    /// Gives markup extensions the services they request: the provider itself, the value target and
    /// the base URI, all from one object.
    /// </summary>
    private sealed class LayoutContext : IServiceProvider, IProvideValueTarget, IUriContext
    {
        public LayoutContext(Uri baseUri)
        {
            BaseUri = baseUri;
        }

        public Uri BaseUri { get; set; }

        /// <summary>
        /// Null until the first Provide call assigns it.
        /// </summary>
        public object TargetObject { get; set; } = null!;

        public object TargetProperty { get; set; } = null!;

        /// <summary>
        /// Returns this context for any requested type it is an instance of, which covers the three
        /// interfaces, and null for everything else.
        /// </summary>
        public object? GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }
}
