/*
 * Builds a horizontal, scrollable strip in code for one control. It shows preflop nodes, then
 * flop, turn and river panels with cards, pot and SPR text, each followed by its own node list,
 * and a loading spinner at the end. InitializeComponent opens a name scope, adds the styles and
 * the templates it keeps as resources, and then builds a grid whose DataContext is bound to Model.
 * The helper factories below build each piece. Plain binding paths resolve against the model,
 * while SelfBinding paths and the command and visibility properties resolve against this control.
 * Within each style collection, later rules override earlier ones, so the order in AddStyles
 * decides which setters win.
 */
using System;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Threading;
using Path = Avalonia.Controls.Shapes.Path;

using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Poker;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigation : UserControl
{
    /// <summary>
    /// Every field here is assigned and registered by name in InitializeComponent. The null!
    /// initializers hold only until then, so reading a field before it runs gives null.
    /// </summary>
    private ScrollViewer PART_ScrollViewer = null!;
    private ItemsControl PreflopItemsControl = null!;
    private Border FlopBorder = null!;
    private OutlineButton FlopSolveButton = null!;
    private IconButton EditFlopSolveButton = null!;
    private ItemsControl FlopItemsControl = null!;
    private Border TurnBorder = null!;
    private OutlineButton TurnHeatmapButton = null!;
    private ItemsControl TurnItemsControl = null!;
    private Border RiverBorder = null!;
    private ItemsControl RiverItemsControl = null!;
    private Spinner LoaderSpinner = null!;

    /// <summary>
    /// Builds the strip in code. Resources must be added before CreateNodeItemsControl runs,
    /// because it reads the item and panel templates by key. The grid takes Model as its
    /// DataContext, so plain paths such as "FlopCards" or "FlopClickedCommand" resolve against the
    /// model. SelfBinding paths resolve against this control. The columns run: preflop 0, then
    /// border and nodes for flop 1–2, turn 3–4 and river 5–6, then the spinner 7. A street border
    /// uses "!!" on a count or length, so zero hides that street.
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();
        Name = "UserControl";
        nameScope.Register("UserControl", this);

        AddStyles();

        Resources.Add("NodeNavItemsPanelTemplate", BuildNodeNavItemsPanelTemplate());
        Resources.Add("ChildNodeTemplate", BuildChildNodeTemplate());
        Resources.Add("NodeNavItemTemplate", BuildNodeNavItemTemplate());

        PART_ScrollViewer = new ScrollViewer
        {
            Name = "PART_ScrollViewer",
            HorizontalScrollBarVisibility = OperatingSystem.IsAndroid() || OperatingSystem.IsIOS()
                ? ScrollBarVisibility.Hidden
                : ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
        };
        nameScope.Register("PART_ScrollViewer", PART_ScrollViewer);
        Content = PART_ScrollViewer;

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto"),
        };
        grid.Bind(DataContextProperty, SelfBinding(ModelProperty));
        grid.Styles.Add(CreateStyle(x => x.OfType<TextBlock>().Class("board-card-text"),
            new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center),
            new Setter(VerticalAlignmentProperty, VerticalAlignment.Center),
            new Setter(TextBlock.FontSizeProperty, 11d),
            new Setter(OpacityProperty, 0.8)));
        PART_ScrollViewer.Content = grid;

        // Preflop
        PreflopItemsControl = CreateNodeItemsControl("PreflopItemsControl", 0, "PreflopParentDisplayNodes", new Thickness(0));
        PreflopItemsControl.Bind(IsVisibleProperty, new Binding("!IsPreflopHidden"));
        nameScope.Register("PreflopItemsControl", PreflopItemsControl);
        grid.Children.Add(PreflopItemsControl);

        // Flop
        var flopGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto,*,Auto,Auto") };
        flopGrid.Children.Add(CreateBoardText(0, "FlopPotSize", "Pot: {0}"));

        var flopCards = new ItemsControl { ClipToBounds = false };
        flopCards.Bind(ItemsControl.ItemsSourceProperty, new Binding("FlopCards"));
        flopCards.SetValue(ItemsControl.ItemsPanelProperty, BuildFlopCardsPanelTemplate());
        flopCards.SetValue(ItemsControl.ItemTemplateProperty, BuildFlopCardTemplate());
        flopGrid.Children.Add(CreateStreetButton("FlopClickedCommand", flopCards));

        flopGrid.Children.Add(CreateBoardText(2, "FlopSpr", "SPR: {0}"));

        var reportBadge = CreateBadgeDecorator(3, IsReportButtonVisibleProperty, CreateAccessBadge("reports.aggregated.daily"));
        reportBadge.Child = CreateOutlineButton(
            ReportCommandProperty,
            "Show the aggregated flop report for this line",
            CreateIconLabel(new PathIcon { Width = 11, Height = 11, Data = GlobalIcons.BarChart }, "Report"));
        flopGrid.Children.Add(reportBadge);

        var flopSolveAccessBadge = CreateAccessBadge("solver.flops.daily");
        flopSolveAccessBadge.Bind(AccessBadge.IsHiddenProperty, SelfBinding(IsFlopSolveLockedProperty, "!"));
        var flopSolveBadge = CreateBadgeDecorator(4, IsFlopSolveButtonVisibleProperty, flopSolveAccessBadge);
        FlopSolveButton = CreateOutlineButton(
            FlopSolveCommandProperty,
            "Solve this flop with your own sizes and ranges",
            CreateIconLabel(new PathIcon { Width = 11, Height = 11, Data = GlobalIcons.Solve }, "Solve"));
        FlopSolveButton.Name = "FlopSolveButton";
        nameScope.Register("FlopSolveButton", FlopSolveButton);
        flopSolveBadge.Child = FlopSolveButton;
        flopGrid.Children.Add(flopSolveBadge);

        EditFlopSolveButton = new IconButton
        {
            Name = "EditFlopSolveButton",
            Margin = new Thickness(0, -4, -4, 0),
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            Content = "avares://Belrirel.AvaloniaTheme/Assets/Icons/edit-pencil.svg",
        };
        nameScope.Register("EditFlopSolveButton", EditFlopSolveButton);
        Grid.SetRow(EditFlopSolveButton, 0);
        EditFlopSolveButton.Classes.Add("secondary");
        EditFlopSolveButton.Classes.Add("xs");
        EditFlopSolveButton.Bind(Button.CommandProperty, SelfBinding(EditFlopSolveCommandProperty));
        EditFlopSolveButton.Bind(IsVisibleProperty, SelfBinding(IsEditFlopSolveButtonVisibleProperty));
        ToolTip.SetTip(EditFlopSolveButton, "Change this solve's settings and run them as a new solve");
        flopGrid.Children.Add(EditFlopSolveButton);

        FlopBorder = CreateStreetBorder("FlopBorder", 1, "IsFlopCustomSolveStart", "!!FlopCards.Count", flopGrid);
        nameScope.Register("FlopBorder", FlopBorder);
        grid.Children.Add(FlopBorder);

        FlopItemsControl = CreateNodeItemsControl("FlopItemsControl", 2, "FlopParentDisplayNodes", new Thickness(10, 0, 0, 0));
        nameScope.Register("FlopItemsControl", FlopItemsControl);
        grid.Children.Add(FlopItemsControl);

        // Turn
        var turnGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto,*,Auto") };
        turnGrid.Children.Add(CreateBoardText(0, "TurnPotSize", "Pot: {0}"));
        turnGrid.Children.Add(CreateStreetButton("TurnClickedCommand", CreateBoardCard("TurnCard")));
        turnGrid.Children.Add(CreateBoardText(2, "TurnSpr", "SPR: {0}"));

        var heatmapIcon = new Path
        {
            Width = 11,
            Height = 11,
            Data = GlobalIcons.Grid3x3,
            Stretch = Stretch.Uniform,
            StrokeThickness = 1.5,
        };
        heatmapIcon.Bind(Shape.StrokeProperty, new Binding(ForegroundProperty.Name)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(OutlineButton),
                Tree = TreeType.Logical,
            },
        });

        var turnReportBadge = CreateBadgeDecorator(3, IsTurnReportButtonVisibleProperty, CreateAccessBadge("reports.aggregated.daily"));
        TurnHeatmapButton = CreateOutlineButton(
            TurnReportCommandProperty,
            "This line's strategy on every turn card",
            CreateIconLabel(heatmapIcon, "Heat map"));
        TurnHeatmapButton.Name = "TurnHeatmapButton";
        nameScope.Register("TurnHeatmapButton", TurnHeatmapButton);
        TurnHeatmapButton.Classes.Add("turn-heatmap");
        TurnHeatmapButton.BindClass("active", SelfBinding(IsTurnReportOpenProperty), null!);
        turnReportBadge.Child = TurnHeatmapButton;
        turnGrid.Children.Add(turnReportBadge);

        TurnBorder = CreateStreetBorder("TurnBorder", 3, "IsTurnCustomSolveStart", "!!TurnCard.Length", turnGrid);
        nameScope.Register("TurnBorder", TurnBorder);
        grid.Children.Add(TurnBorder);

        TurnItemsControl = CreateNodeItemsControl("TurnItemsControl", 4, "TurnParentDisplayNodes", new Thickness(10, 0, 0, 0));
        nameScope.Register("TurnItemsControl", TurnItemsControl);
        grid.Children.Add(TurnItemsControl);

        // River
        var riverGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto,*") };
        riverGrid.Children.Add(CreateBoardText(0, "RiverPotSize", "Pot: {0}"));
        riverGrid.Children.Add(CreateStreetButton("RiverClickedCommand", CreateBoardCard("RiverCard")));
        riverGrid.Children.Add(CreateBoardText(2, "RiverSpr", "SPR: {0}"));

        RiverBorder = CreateStreetBorder("RiverBorder", 5, "IsRiverCustomSolveStart", "!!RiverCard.Length", riverGrid);
        nameScope.Register("RiverBorder", RiverBorder);
        grid.Children.Add(RiverBorder);

        RiverItemsControl = CreateNodeItemsControl("RiverItemsControl", 6, "RiverParentDisplayNodes", new Thickness(10, 0, 0, 0));
        nameScope.Register("RiverItemsControl", RiverItemsControl);
        grid.Children.Add(RiverItemsControl);

        // Loader
        LoaderSpinner = new Spinner { Name = "LoaderSpinner", Width = 60, Height = 40 };
        nameScope.Register("LoaderSpinner", LoaderSpinner);
        Grid.SetColumn(LoaderSpinner, 7);
        LoaderSpinner.Bind(IsVisibleProperty, SelfBinding(IsLoadingProperty));
        grid.Children.Add(LoaderSpinner);

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Called first in InitializeComponent, before any child exists. It adds rules to this
    /// control's own Styles, so they reach every descendant of the strip.
    /// </summary>
    private void AddStyles()
    {
        // Sizes each Image inside a teltetec-toggle button to 18 by 18.
        Styles.Add(CreateStyle(x => x.Is<Button>().Class("teltetec-toggle").Descendant().OfType<Image>(),
            new Setter(HeightProperty, 18d),
            new Setter(WidthProperty, 18d)));
        // The default image shows at 0.7 opacity and the highlight image is fully transparent. The
        // decision-point rules below reverse this.
        Styles.Add(CreateStyle(x => x.Is<Button>().Class("teltetec-toggle").Descendant().OfType<Image>().Class("teltetec-default"),
            new Setter(OpacityProperty, 0.7)));
        Styles.Add(CreateStyle(x => x.Is<Button>().Class("teltetec-toggle").Descendant().OfType<Image>().Class("teltetec-highlight"),
            new Setter(OpacityProperty, 0d)));
        // Styles in one collection win by order, not specificity. These decision-point rules must
        // stay after the plain teltetec-toggle rules so they override them, hiding the default image
        // and fully showing the highlight.
        Styles.Add(CreateStyle(x => x.Is<Button>().Class("teltetec-toggle").Class("decision-point").Descendant().OfType<Image>().Class("teltetec-default"),
            new Setter(OpacityProperty, 0d)));
        Styles.Add(CreateStyle(x => x.Is<Button>().Class("teltetec-toggle").Class("decision-point").Descendant().OfType<Image>().Class("teltetec-highlight"),
            new Setter(OpacityProperty, 1d)));

        // The active class follows IsTurnReportOpen, bound on TurnHeatmapButton.
        Styles.Add(CreateStyle(x => x.OfType<OutlineButton>().Class("turn-heatmap").Class("active"),
            new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushPurple500")),
            new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("BrushPurple300")),
            new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(Colors.White))));

        // The custom-solve-start class comes from CreateStreetBorder. The tooltip exists only
        // while that class is set.
        Styles.Add(CreateStyle(x => x.OfType<Border>().Class("card").Class("custom-solve-start"),
            new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BrushPurple500")),
            new Setter(Border.BorderThicknessProperty, new Thickness(1)),
            new Setter(Border.BackgroundProperty, new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(1, 1, RelativeUnit.Relative),
                GradientStops =
                {
                    new GradientStop(Color.FromUInt32(0x995C2261), 0),
                    new GradientStop(Color.FromUInt32(0x4D893C95), 1),
                },
            }),
            new Setter(ToolTip.TipProperty, "Custom solve starts here")));

        // A disabled rewind button is hidden rather than greyed.
        Styles.Add(CreateStyle(x => x.OfType<ClearButton>().Class("rewind-node").Class(":disabled"),
            new Setter(IsVisibleProperty, false)));
        // The rewind icon rests at 0.6 opacity. The hover rule after it raises the icon to 1, and
        // it must stay after this rule to win.
        Styles.Add(CreateStyle(x => x.OfType<ClearButton>().Class("rewind-node").Descendant().OfType<Path>(),
            new Setter(OpacityProperty, 0.6)));
        Styles.Add(CreateStyle(x => x.OfType<ClearButton>().Class("rewind-node").Class(":pointerover").Descendant().OfType<Path>(),
            new Setter(OpacityProperty, 1d)));

        // Order among these nested rules decides which setter wins. Each review-path hover rule
        // comes after the generic hover rule, so the purple tint replaces the white hover
        // background. For example, review-path plus most-recent on hover gives 0.4 instead of 0.5.
        var childNode = new Style(x => x.OfType<ClearButton>().Class("child-node"));
        // Applies only when both dead-node and disable-dead-nodes are present.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("dead-node").Class("disable-dead-nodes"),
            CreateDimmedNodeSetters()));
        // Comes after the dead-node rule, so a selected dead node gets opacity 1 instead of 0.45.
        // The locked and end-node-fold rules come later still, so a selected locked node stays
        // dimmed.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("selected"),
            new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(Colors.White, 0.1)),
            new Setter(OpacityProperty, 1d)));
        // Sets the button's Background, while the review-path rules tint the template's content
        // presenter. A node that is both selected and most-recent ends with the 0.5 brush because
        // this rule comes later.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("most-recent"),
            new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(Colors.White, 0.5))));
        // Review-path nodes get a purple tint at 0.25 brush opacity on PART_ContentPresenter. The
        // more specific most-recent rule after it raises that to 0.5.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("review-path").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFA564B8), 0.25))));
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("review-path").Class("most-recent").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFA564B8), 0.5))));
        // Selected nodes are excluded so hovering does not overwrite their selection background.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Not(y => y.Class("selected")).Class(":pointerover"),
            new Setter(OpacityProperty, 1d)));
        // Hover paints the presenter with white at 0.5. It is placed before the review-path hover
        // rules so they can replace it.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Not(y => y.Class("selected")).Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Colors.White, 0.5))));
        // Repeats the plain review-path tint so it beats the generic hover rule above. Otherwise a
        // hovered review-path node would turn white.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("review-path").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFA564B8), 0.25))));
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("review-path").Class("most-recent").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFA564B8), 0.4))));
        // Low-frequency nodes get their own foreground at 0.8 opacity. The next rule restores full
        // opacity on hover.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("is-low-freq"),
            new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFFB300)),
            new Setter(OpacityProperty, 0.8)));
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("is-low-freq").Class(":pointerover"),
            new Setter(OpacityProperty, 1d)));
        // Sets the presenter's text colour explicitly so low-frequency nodes stay amber while
        // hovered.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("is-low-freq").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            new Setter(TextElement.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFFB300))));
        // Never-taken nodes use a red foreground at 0.8 opacity, the same pattern as low-frequency
        // nodes.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("is-line-never-taken"),
            new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFF6B6B)),
            new Setter(OpacityProperty, 0.8)));
        // On hover, never-taken nodes switch to a stronger red.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("is-line-never-taken").Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"),
            new Setter(TextElement.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFF4444))));
        // These dimming rules come after every hover rule. A hovered locked or end-node-fold node
        // therefore keeps opacity 0.45 rather than rising to 1.
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("end-node-fold"),
            CreateDimmedNodeSetters()));
        childNode.Children.Add(CreateStyle(x => x.Nesting().Class("locked"),
            CreateDimmedNodeSetters()));
        // The nested child-node rules are added last, after the rewind-node rules.
        Styles.Add(childNode);
    }

    /// <summary>
    /// A new array is returned on every call, so each style gets its own setters.
    /// </summary>
    private SetterBase[] CreateDimmedNodeSetters()
    {
        // Dimmed nodes keep a hand cursor but take the OnSurfaceVariantBrush resource as
        // foreground and drop to 0.45 opacity.
        return new SetterBase[]
        {
            new Setter(CursorProperty, new Cursor(StandardCursorType.Hand)),
            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("OnSurfaceVariantBrush")),
            new Setter(OpacityProperty, 0.45),
        };
    }

    /// <summary>
    /// Wraps a selector lambda in a Style. Setters are added in the order given, so the later of
    /// two setters in the same call wins.
    /// </summary>
    private static Style CreateStyle(Func<Selector?, Selector> selector, params SetterBase[] setters)
    {
        var style = new Style(selector);
        foreach (var setter in setters)
        {
            style.Setters.Add(setter);
        }
        return style;
    }

    /// <summary>
    /// Binds to a property of this control by name. The prefix lets callers negate it; for example,
    /// "!" with IsFlopSolveLocked gives the path "!IsFlopSolveLocked".
    /// </summary>
    private Binding SelfBinding(AvaloniaProperty property, string prefix = "")
    {
        // Setting Source to this makes the path ignore the grid's DataContext, which is the model.
        // For example, SelfBinding(IsLoadingProperty) reads IsLoading from this control.
        return new Binding(prefix + property.Name) { Source = this };
    }

    /// <summary>
    /// Reads both templates from Resources by key, so it works only after InitializeComponent has
    /// added them. Every node list receives the same template objects.
    /// </summary>
    private ItemsControl CreateNodeItemsControl(string name, int column, string nodesPath, Thickness margin)
    {
        var itemsControl = new ItemsControl { Name = name, Margin = margin };
        Grid.SetColumn(itemsControl, column);
        itemsControl.SetValue(ItemsControl.ItemTemplateProperty, Resources["NodeNavItemTemplate"]);
        itemsControl.SetValue(ItemsControl.ItemsPanelProperty, Resources["NodeNavItemsPanelTemplate"]);
        // The path resolves against the inherited DataContext. For example,
        // "TurnParentDisplayNodes" is read from the model.
        itemsControl.Bind(ItemsControl.ItemsSourceProperty, new Binding(nodesPath));
        return itemsControl;
    }

    /// <summary>
    /// Both paths resolve against the model, not this control.
    /// </summary>
    private static Border CreateStreetBorder(string name, int column, string customSolveStartPath, string visibilityPath, Control child)
    {
        // The 10 px left margin separates the street panel from the node list in the previous
        // column.
        var border = new Border
        {
            Name = name,
            Margin = new Thickness(10, 0, 0, 0),
            Padding = new Thickness(10),
            Child = child,
        };
        Grid.SetColumn(border, column);
        border.Classes.Add("card");
        // Toggles the custom-solve-start class while the model value is true. The card rule in
        // AddStyles then applies the purple border, gradient and tooltip.
        border.BindClass("custom-solve-start", new Binding(customSolveStartPath), null!);
        // For the flop the path is "!!FlopCards.Count". A count of 3 gives true, and 0 gives
        // false, which hides the panel.
        border.Bind(IsVisibleProperty, new Binding(visibilityPath));
        return border;
    }

    private static TextBlock CreateBoardText(int row, string path, string format)
    {
        var textBlock = new TextBlock();
        Grid.SetRow(textBlock, row);
        textBlock.Classes.Add("board-card-text");
        // StringFormat wraps the bound value. For example, a pot of 12.5 with "Pot: {0}" shows
        // "Pot: 12.5".
        textBlock.Bind(TextBlock.TextProperty, new Binding(path) { StringFormat = format });
        return textBlock;
    }

    /// <summary>
    /// Row 1 sits between the pot text in row 0 and the SPR text in row 2.
    /// </summary>
    private static ClearButton CreateStreetButton(string commandPath, Control content)
    {
        // Centred in its row. The command comes from a model path such as "TurnClickedCommand", so
        // clicking a street card goes through the model.
        var button = new ClearButton { HorizontalAlignment = HorizontalAlignment.Center };
        Grid.SetRow(button, 1);
        button.Bind(Button.CommandProperty, new Binding(commandPath));
        button.Content = content;
        return button;
    }

    /// <summary>
    /// IsShowingCards comes from the nearest NodeNavigation in the visual tree, so it resolves only
    /// once the card is attached.
    /// </summary>
    private static PokerCard CreateBoardCard(string cardPath)
    {
        // Turn and river use single small cards. ClipToBounds is false so card drawing can spill
        // past the card's bounds.
        var card = new PokerCard { ClipToBounds = false, PokerCardSize = PokerCardSize.Small };
        card.Bind(PokerCard.CardProperty, new Binding(cardPath));
        card.Bind(PokerCard.IsShowingCardsProperty, new Binding(ShowingCardsProperty.Name)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(NodeNavigation),
                Tree = TreeType.Visual,
            },
        });
        return card;
    }

    /// <summary>
    /// Visibility is bound to this control's property, not the model.
    /// </summary>
    private BadgeDecorator CreateBadgeDecorator(int row, AvaloniaProperty visibilityProperty, AccessBadge badge)
    {
        // The 6 px top margin spaces each button row from the row above. Stretching lets the
        // button fill the street column's width.
        var decorator = new BadgeDecorator
        {
            Margin = new Thickness(0, 6, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        Grid.SetRow(decorator, row);
        decorator.Bind(IsVisibleProperty, SelfBinding(visibilityProperty));
        // Each decorator holds exactly one badge, supplied by the caller.
        decorator.Badges.Add(badge);
        return decorator;
    }

    private static AccessBadge CreateAccessBadge(string capability)
    {
        // Height is fixed at 12 so the badge fits the 11 px button text.
        var badge = new AccessBadge { Height = 12 };
        // Anchors the badge at the right edge, vertically centred, then pulls it 6 px inward.
        BadgeDecorator.SetBadgeAnchor(badge, new Point(1, 0.5));
        BadgeDecorator.SetOffset(badge, new Point(-6, 0));
        BadgeDecorator.SetPlacement(badge, BadgePlacement.Inside);
        // The capability string is passed through unchanged. The flop report and turn heat map
        // both use "reports.aggregated.daily".
        badge.Capability = capability;
        return badge;
    }

    /// <summary>
    /// The command comes from this control's property, not the model.
    /// </summary>
    private OutlineButton CreateOutlineButton(AvaloniaProperty commandProperty, string toolTip, Control content)
    {
        // Stretching makes the report, solve and heat map buttons share the column width. Padding
        // and font size keep them compact.
        var button = new OutlineButton
        {
            Padding = new Thickness(8, 4, 8, 4),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            FontSize = 11,
        };
        button.Bind(Button.CommandProperty, SelfBinding(commandProperty));
        ToolTip.SetTip(button, toolTip);
        button.Content = content;
        return button;
    }

    /// <summary>
    /// Puts the icon before the label with 5 px between them. A new panel is built on every call,
    /// because one control can have only one parent.
    /// </summary>
    private static StackPanel CreateIconLabel(Control icon, string text)
    {
        var panel = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 5 };
        panel.Children.Add(icon);
        panel.Children.Add(new TextBlock { Text = text });
        return panel;
    }
}
