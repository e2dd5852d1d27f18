/*
 * Builds, in code, one decision row for the day detail view: a Grid whose children bind by
 * property name to the row's inherited DataContext, with rating colour, played and optimal
 * actions, EV loss text, an optional solver strategy block, unscored rows and a button into the
 * sim browser. Brushes and templates are looked up from this view's resources once, while the row
 * is built. SVG icons get their base URI from a small private service provider, and one instance
 * of it is shared by the two icons in a row.
 */
#pragma warning disable AVLN3000
namespace Belrirel.Ui.Features.PlayerInsights.Drills;

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;

/// <summary>
/// Inline expanded view shown beneath a selected timeline node when the Day
/// checkpoint is displayed. Renders the day's per-decision ratings +
/// optimal actions + optional strategic-call block.
/// </summary>
public partial class DrillDayDetailView : UserControl
{
    public DrillDayDetailView()
    {
        // Loads the view's markup, so resources defined there can be found later by Resource.
        InitializeComponent();
    }

    /// <summary>
    /// One decision row: rating edge and pill, played and optimal action,
    /// EV text, optional strategy block, unscored rows and a jump into the
    /// sim browser.
    /// </summary>
    private Control BuildDecisionRow()
    {
        // The arrow and the sim browser icon both take this one provider. It answers only
        // IUriContext requests and returns null for any other service type.
        var assets = new AssetUriContext();

        // Column 0 is a fixed 3-pixel rating stripe, column 1 takes the remaining width for
        // content, and column 2 sizes to the sim browser button.
        var root = new Grid { ColumnDefinitions = new ColumnDefinitions("3,*,Auto") };

        var edge = new Border();
        root.Children.Add(edge);
        Grid.SetColumn(edge, 0);
        // Both the stripe and the pill bind Rating through the same converter, so their colours
        // always match for a given rating.
        edge.Bind(Border.BackgroundProperty, new Binding("Rating") { Converter = BelrirelConverters.RatingToForegroundBrush });
        edge.Classes.Add("decision-edge");

        var content = new StackPanel { Margin = new Thickness(12, 2, 0, 2), Spacing = 6 };
        root.Children.Add(content);
        Grid.SetColumn(content, 1);

        var header = new Grid
        {
            VerticalAlignment = VerticalAlignment.Center,
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
        };
        content.Children.Add(header);

        var actions = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 8,
        };
        header.Children.Add(actions);
        Grid.SetColumn(actions, 0);

        var pill = new Border
        {
            Height = 24,
            Padding = new Thickness(6, 0, 6, 0),
            VerticalAlignment = VerticalAlignment.Center,
            CornerRadius = new CornerRadius(1000),
        };
        actions.Children.Add(pill);
        pill.Bind(Border.BackgroundProperty, new Binding("Rating") { Converter = BelrirelConverters.RatingToForegroundBrush });
        // HasRating hides the whole pill, so a row with no rating shows neither the coloured
        // background nor an empty label.
        pill.Bind(Visual.IsVisibleProperty, new Binding("HasRating"));

        var pillText = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 10,
            FontWeight = FontWeight.SemiBold,
        };
        pill.Child = pillText;
        // The text brush comes from a separate converter of the same Rating, so the label
        // contrasts with the pill background chosen above.
        pillText.Bind(TextBlock.ForegroundProperty, new Binding("Rating") { Converter = BelrirelConverters.RatingToOnColorBrush });
        pillText.Bind(TextBlock.TextProperty, new Binding("RatingLabel"));

        var actionLine = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 6,
        };
        actions.Children.Add(actionLine);

        var played = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 14,
            FontWeight = FontWeight.SemiBold,
            LetterSpacing = -0.308,
        };
        actionLine.Children.Add(played);
        // The brush is resolved once at build time and set as a plain value, so a later change to
        // that resource does not reach rows that already exist.
        played.SetValue(TextBlock.ForegroundProperty, Resource("BrushGreyscale050"));
        played.Bind(TextBlock.TextProperty, new Binding("PlayedAction"));

        var optimal = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 6,
        };
        actionLine.Children.Add(optimal);
        // The arrow and optimal text share one panel, so HasOptimalAction hides both together.
        optimal.Bind(Visual.IsVisibleProperty, new Binding("HasOptimalAction"));

        var arrow = new SingleToneSvg(assets)
        {
            Width = 16,
            Height = 16,
            VerticalAlignment = VerticalAlignment.Center,
            Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrow-head-right.svg",
        };
        optimal.Children.Add(arrow);
        arrow.SetValue(SingleToneSvg.StrokeProperty, Resource("BrushGreyscale500"));

        var optimalText = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 14,
            FontWeight = FontWeight.SemiBold,
            LetterSpacing = -0.308,
        };
        optimal.Children.Add(optimalText);
        optimalText.SetValue(TextBlock.ForegroundProperty, Resource("BrushGreyscale050"));
        optimalText.Bind(TextBlock.TextProperty, new Binding("OptimalAction"));

        var separator = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Text = "·" };
        // The separator carries the ev-inline class, like the inline EV text, so any style that
        // targets that class treats the dot and the text alike.
        actionLine.Children.Add(separator);
        separator.Classes.Add("ev-inline");
        separator.Classes.Add("label-xs");
        separator.SetValue(TextBlock.ForegroundProperty, Resource("BrushGreyscale500"));

        var evInline = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 14,
            FontWeight = FontWeight.SemiBold,
            LetterSpacing = -0.308,
        };
        actionLine.Children.Add(evInline);
        evInline.Classes.Add("ev-inline");
        evInline.SetValue(TextBlock.ForegroundProperty, Resource("BrushGreyscale300"));
        // EvLossText feeds both this inline copy and the trailing copy in header column 2. Neither
        // sets its own visibility here, so which copy shows is left to styles that match ev-inline
        // and ev-trailing.
        evInline.Bind(TextBlock.TextProperty, new Binding("EvLossText"));

        var evTrailing = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 14,
            FontWeight = FontWeight.SemiBold,
            LetterSpacing = -0.308,
        };
        header.Children.Add(evTrailing);
        Grid.SetColumn(evTrailing, 2);
        evTrailing.Classes.Add("ev-trailing");
        evTrailing.SetValue(TextBlock.ForegroundProperty, Resource("BrushGreyscale300"));
        evTrailing.Bind(TextBlock.TextProperty, new Binding("EvLossText"));

        var strategy = new StackPanel { Spacing = 8 };
        content.Children.Add(strategy);
        // HasStrategy controls the label, the played caption, the bar and the legend as one block.
        strategy.Bind(Visual.IsVisibleProperty, new Binding("HasStrategy"));

        var strategyHeader = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto") };
        strategy.Children.Add(strategyHeader);

        var strategyLabel = new TextBlock { Text = "STRATEGY" };
        strategyHeader.Children.Add(strategyLabel);
        Grid.SetColumn(strategyLabel, 0);
        strategyLabel.Classes.Add("label-xs");
        strategyLabel.SetValue(TextBlock.ForegroundProperty, Resource("BrushGreyscale400"));

        var playedLabel = new TextBlock();
        strategyHeader.Children.Add(playedLabel);
        Grid.SetColumn(playedLabel, 2);
        playedLabel.Classes.Add("label-xs");
        playedLabel.SetValue(TextBlock.ForegroundProperty, Resource("BrushGreyscale400"));
        // StringFormat wraps the bound action, so PlayedAction "Raise" becomes "you played Raise".
        playedLabel.Bind(TextBlock.TextProperty, new Binding("PlayedAction") { StringFormat = "you played {0}" });

        var solverBar = new SolverBar();
        strategy.Children.Add(solverBar);
        solverBar.Classes.Add("m");
        // The bar and the legend below bind the same SolverBar model, so both always describe the
        // same strategy.
        solverBar.Bind(SolverBar.ModelProperty, new Binding("SolverBar"));

        var solverLegend = new SolverLegend();
        strategy.Children.Add(solverLegend);
        solverLegend.Bind(SolverLegend.ModelProperty, new Binding("SolverBar"));

        var unscored = new Border
        {
            Padding = new Thickness(12, 0, 0, 0),
            BorderThickness = new Thickness(1, 0, 0, 0),
        };
        content.Children.Add(unscored);
        unscored.SetValue(Border.BorderBrushProperty, Resource("BrushGreyscale600"));
        // The left border and its padding set the unscored rows apart as an indented block.
        // HasUnscoredRows removes the whole block, border included.
        unscored.Bind(Visual.IsVisibleProperty, new Binding("HasUnscoredRows"));

        var unscoredRows = new ItemsControl();
        unscored.Child = unscoredRows;
        unscoredRows.SetValue(ItemsControl.ItemTemplateProperty, Resource("UnscoredRowTemplate"));
        unscoredRows.Bind(ItemsControl.ItemsSourceProperty, new Binding("UnscoredRows"));
        // The FuncTemplate calls BuildUnscoredItemsPanel each time the items control needs a
        // panel, so every row gets a panel of its own instead of sharing one.
        unscoredRows.ItemsPanel = new FuncTemplate<Panel?>(BuildUnscoredItemsPanel);

        var openSim = new ClearButton
        {
            Margin = new Thickness(8, 0, 0, 0),
            Padding = new Thickness(2),
            VerticalAlignment = VerticalAlignment.Top,
        };
        root.Children.Add(openSim);
        Grid.SetColumn(openSim, 2);
        // The command comes from the row's DataContext, and CanOpenInSimBrowser hides the button,
        // so the button appears only where the item allows it.
        openSim.Bind(Button.CommandProperty, new Binding("OpenInSimBrowserCommand"));
        openSim.Bind(Visual.IsVisibleProperty, new Binding("CanOpenInSimBrowser"));
        openSim.Content = new Svg(assets)
        {
            Width = 20,
            Height = 20,
            Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/bottom-nav-sim-browser.svg",
        };

        return root;
    }

    /// <summary>
    /// The lookup starts at this view, not at the row being built. A new row is not yet in the
    /// tree, so starting here reaches the view's own resources, its ancestors' and the
    /// application's.
    /// </summary>
    private object? Resource(string key) => this.FindResource(key);

    private sealed class AssetUriContext : IServiceProvider, IUriContext
    {
        /// <summary>
        /// The base URI names this view's own markup asset. The icon paths set in the row are full
        /// avares URIs.
        /// </summary>
        public Uri BaseUri { get; set; } = new("avares://Belrirel.Ui/Features/PlayerInsights/Drills/DrillDayDetailView.axaml");

        /// <summary>
        /// Returns itself only for IUriContext. Any other service type gets null, so a consumer
        /// that asks for something else finds no service here.
        /// </summary>
        public object? GetService(Type serviceType) => serviceType == typeof(IUriContext) ? this : null;
    }
}
