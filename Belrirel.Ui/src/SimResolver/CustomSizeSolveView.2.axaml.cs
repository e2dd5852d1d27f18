/*
 * Builds the resolver view's whole visual tree in code: a spot card (board, pot and effective
 * stack), a sizing card of per-player street sizes, and a collapsible advanced-settings panel,
 * stacked in that order. InitializeComponent registers a deferred resource, then adds the view
 * styles (one of which reads that resource at once), then a data template for street-sizing items,
 * then the content. Layout and visibility are mostly driven by style classes: cards register as
 * width containers, and container queries rearrange their children below fixed widths. Every data
 * value reaches the controls through bindings on the DataContext; the advanced panel rebinds its
 * own DataContext to the Advanced object.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.TextInput;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.SimResolver;

public partial class CustomSizeSolveView : UserControl
{
    /// <summary>
    /// The resource must be registered before AddViewStyles runs, because one style there looks it
    /// up with FindResource at the moment the style is built. AddDeferred only stores the factory;
    /// CreateContentOnlyValidationErrors runs on the first lookup, not here.
    /// </summary>
    private void InitializeComponent()
    {
        ((ResourceDictionary)Resources).AddDeferred("ContentOnlyValidationErrors", _ => CreateContentOnlyValidationErrors());

        AddViewStyles();

        DataTemplates.Add(new FuncDataTemplate<SimResolverStreetSizingViewModel>((_, _) => CreateStreetSizingContent()));

        Content = new StackPanel
        {
            Spacing = 16,
            Children =
            {
                CreateSpotCard(),
                CreateSizingCard(),
                CreateAdvancedAccordion(),
            },
        };

        var nameScope = new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// A dynamic resource setter value is resolved when the style applies and follows later changes
    /// to that key, so brushes update when the theme's resources change. The
    /// ContentOnlyValidationErrors lookup below does not use it.
    /// </summary>
    private static DynamicResourceExtension ResourceBrush(string key) => new(key);

    /// <summary>
    /// Styles added here are view-wide. The card-specific styles and container queries live in each
    /// card's own Styles collection, so they only reach that card's descendants.
    /// </summary>
    private void AddViewStyles()
    {
        Styles.Add(new Style(x => x.OfType<Border>().Class("resolver-card"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, ResourceBrush("BrushGreyscale900")),
                new Setter(Border.BorderBrushProperty, ResourceBrush("BrushGreyscale700")),
                new Setter(Border.BorderThicknessProperty, new Thickness(1)),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(16)),
                new Setter(Decorator.PaddingProperty, new Thickness(16)),
            },
        });

        Styles.Add(new Style(x => x.OfType<Accordion>().Class("resolver-card"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BackgroundProperty, ResourceBrush("BrushGreyscale900")),
                new Setter(TemplatedControl.BorderBrushProperty, ResourceBrush("BrushGreyscale700")),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1)),
                new Setter(Accordion.BringIntoViewOnExpandProperty, true),
            },
        });

        // Sets the hover background of the accordion's root border to the same brush as its
        // resting background, so pointing at the header does not change its colour.
        Styles.Add(new Style(x => x.OfType<Accordion>().Class("resolver-card").Class(":pointerover")
            .Template().OfType<Border>().Name("PART_RootBorder"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, ResourceBrush("BrushGreyscale900")),
            },
        });

        Styles.Add(new Style(x => x.OfType<Border>().Class("inset-tile"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, ResourceBrush("BrushGreyscale800")),
                new Setter(Border.BorderBrushProperty, ResourceBrush("BrushGreyscale700")),
                new Setter(Border.BorderThicknessProperty, new Thickness(1)),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(12)),
                new Setter(Decorator.PaddingProperty, new Thickness(10)),
            },
        });

        // Unlike ResourceBrush, FindResource resolves the theme now, while the style is built; it
        // is found only because InitializeComponent registered the deferred entry first. It
        // replaces the validation-errors theme inside every TextField template in the view.
        Styles.Add(new Style(x => x.OfType<TextField>().Template().OfType<DataValidationErrors>())
        {
            Setters =
            {
                new Setter(StyledElement.ThemeProperty, this.FindResource("ContentOnlyValidationErrors")),
            },
        });

        // Targets the unit TextBlock that CreateField places in each field's right-hand content;
        // those fields all carry the "xs" class.
        Styles.Add(new Style(x => x.OfType<TextField>().Class("xs").Descendant().OfType<TextBlock>().Class("unit"))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, ResourceBrush("BrushGreyscale300")),
                new Setter(TextBlock.FontWeightProperty, FontWeight.Medium),
            },
        });

        // The copy-all button gets its look here at view level, while AddSizingStyles decides
        // where it sits in the grid and when it is visible.
        Styles.Add(new Style(x => Selectors.Or(
            x.OfType<BorderlessButton>().Class("copy-all"),
            x.OfType<BorderlessButton>().Class("saved-sizings")))
        {
            Setters =
            {
                new Setter(TemplatedControl.ForegroundProperty, ResourceBrush("BrushGreyscale300")),
                new Setter(TemplatedControl.FontSizeProperty, 12d),
                new Setter(TemplatedControl.FontWeightProperty, FontWeight.Medium),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0, 4)),
            },
        });

        // A 2px transparent border paired with a -2px margin leaves the board cards where they
        // would sit without a border: the margin pushes the edge out by 2 and the border takes the
        // same 2 back. The focus-visible style then only recolours that border, so focusing never
        // moves the cards.
        Styles.Add(new Style(x => x.OfType<BelrirelButton>().Class("board-cards"))
        {
            Setters =
            {
                new Setter(Layoutable.MarginProperty, new Thickness(-2)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                new Setter(TemplatedControl.BorderBrushProperty, Brushes.Transparent),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(8)),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
            },
        });

        // Gives the card presenter's opacity a 150 ms transition, so the 0.8 hover opacity below
        // fades in and out instead of switching.
        Styles.Add(new Style(x => x.OfType<BelrirelButton>().Class("board-cards").Descendant().OfType<PokerCardPresenter>())
        {
            Setters =
            {
                new Setter(Animatable.TransitionsProperty, new Transitions
                {
                    new DoubleTransition
                    {
                        Property = Visual.OpacityProperty,
                        Duration = TimeSpan.FromMilliseconds(150),
                    },
                }),
            },
        });

        Styles.Add(new Style(x => x.OfType<BelrirelButton>().Class("board-cards").Class(":pointerover")
            .Descendant().OfType<PokerCardPresenter>())
        {
            Setters =
            {
                new Setter(Visual.OpacityProperty, 0.8),
            },
        });

        Styles.Add(new Style(x => x.OfType<BelrirelButton>().Class("board-cards").Class(":focus-visible"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BorderBrushProperty, ResourceBrush("BrushPurple400")),
            },
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("section-label"))
        {
            Setters =
            {
                new Setter(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat),
                new Setter(TextBlock.FontSizeProperty, 11d),
                new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                new Setter(TextBlock.LetterSpacingProperty, 0.6),
                new Setter(TextBlock.ForegroundProperty, ResourceBrush("BrushGreyscale300")),
            },
        });

        // Setting both height and line height to 32 centres a single text line in a box as tall as
        // a field-slot panel, so row labels line up with the 32px fields beside them.
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("row-label"))
        {
            Setters =
            {
                new Setter(Layoutable.HeightProperty, 32d),
                new Setter(TextBlock.LineHeightProperty, 32d),
            },
        });

        // Same pairing at 20px for the labels above the board and the spot fields.
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("spot-label"))
        {
            Setters =
            {
                new Setter(Layoutable.HeightProperty, 20d),
                new Setter(TextBlock.LineHeightProperty, 20d),
            },
        });

        Styles.Add(new Style(x => x.OfType<Panel>().Class("field-slot"))
        {
            Setters =
            {
                new Setter(Layoutable.HeightProperty, 32d),
            },
        });

        // Donk slots are hidden by default; the next style, with the extra player-donk class,
        // shows them again for panels carrying both classes.
        Styles.Add(new Style(x => x.OfType<Panel>().Class("donk-slot"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, false),
            },
        });

        // The sizing card's narrow container query adds a third donk-slot rule that hides any slot
        // without street-donk.
        Styles.Add(new Style(x => x.OfType<Panel>().Class("donk-slot").Class("player-donk"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, true),
            },
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("field-label"))
        {
            Setters =
            {
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                new Setter(TextBlock.ForegroundProperty, ResourceBrush("BrushGreyscale100")),
                new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
            },
        });

        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("field-caption"))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, ResourceBrush("BrushGreyscale200")),
                new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
            },
        });

        // Stretches the button and its content across the player card with no padding, border or
        // background, so only its content shows; hover drops opacity to 0.8.
        Styles.Add(new Style(x => x.OfType<BelrirelButton>().Class("profile-select"))
        {
            Setters =
            {
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
                new Setter(TemplatedControl.ForegroundProperty, ResourceBrush("BrushGreyscale050")),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
            },
        });

        Styles.Add(new Style(x => x.OfType<BelrirelButton>().Class("profile-select").Class(":pointerover"))
        {
            Setters =
            {
                new Setter(Visual.OpacityProperty, 0.8),
            },
        });

        // Opacity 0 makes the combo box invisible while it still takes pointer input and shows the
        // hand cursor; zero minimum sizes let it shrink to whatever space it is given.
        Styles.Add(new Style(x => x.OfType<ComboBox>().Class("seat-picker"))
        {
            Setters =
            {
                new Setter(Visual.OpacityProperty, 0d),
                new Setter(Layoutable.MinWidthProperty, 0d),
                new Setter(Layoutable.MinHeightProperty, 0d),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
            },
        });
    }

    /// <summary>
    /// Shared builder for every numeric text field: adds the "xs" class, puts the unit text inside
    /// the field's right edge, and binds Text two-way-capable to the given path on the current
    /// DataContext. The content-type hint asks soft keyboards and input methods for numeric input;
    /// it does not reject other characters.
    /// </summary>
    private static TextField CreateField(string textPath, string unit)
    {
        var field = new TextField
        {
            Classes = { "xs" },
            InnerRightContent = new TextBlock
            {
                Classes = { "caption", "unit" },
                Text = unit,
            },
        };
        field.Bind(TextBox.TextProperty, new Binding(textPath));
        TextInputOptions.SetContentType(field, TextInputContentType.Number);
        return field;
    }

    /// <summary>
    /// Spot fields use the "bb" unit, a fixed 110px width and are enabled only while IsSpotEditable
    /// on the DataContext is true.
    /// </summary>
    private static TextField CreateSpotField(string textPath)
    {
        var field = CreateField(textPath, "bb");
        field.Width = 110;
        field.HorizontalAlignment = HorizontalAlignment.Left;
        field.Bind(InputElement.IsEnabledProperty, new Binding("IsSpotEditable"));
        return field;
    }

    /// <summary>
    /// The "field-label" class picks up the centred, wrapping label style from AddViewStyles.
    /// </summary>
    private static TextBlock CreateFieldLabel(string text) => new()
    {
        Classes = { "body-small", "field-label" },
        Text = text,
    };

    private static TextBlock CreateFieldCaption(string text) => new()
    {
        Classes = { "caption", "field-caption" },
        Text = text,
    };

    /// <summary>
    /// Mutates the field passed in by moving it to column 1; the label stays in column 0. The
    /// "*,Auto" columns give the label all remaining width so fields of equal width line up at the
    /// right edge of each row.
    /// </summary>
    private static Grid CreateFieldRow(Control label, Control field)
    {
        Grid.SetColumn(field, 1);
        return new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 12,
            Children = { label, field },
        };
    }

    /// <summary>
    /// Advanced fields are 96px wide, narrower than the 110px spot fields.
    /// </summary>
    private static TextField CreateAdvancedField(string textPath, string unit)
    {
        var field = CreateField(textPath, unit);
        field.Width = 96;
        return field;
    }

    /// <summary>
    /// The card registers as a width container named "spot" so the container query below can react
    /// to its own width rather than the window's.
    /// </summary>
    private Control CreateSpotCard()
    {
        var card = new Border { Classes = { "resolver-card" } };
        Container.SetName(card, "spot");
        Container.SetSizing(card, ContainerSizing.Width);

        card.Styles.Add(new Style(x => x.OfType<WrapPanel>().Class("spot-fields"))
        {
            Setters =
            {
                new Setter(WrapPanel.ItemSpacingProperty, 32d),
            },
        });

        // Narrow cards stack the spot fields vertically.
        card.Styles.Add(new ContainerQuery
        {
            Name = "spot",
            Query = StyleQueries.Width(null, StyleQueryComparisonOperator.LessThanOrEquals, 480),
            Children =
            {
                new Style(x => x.OfType<WrapPanel>().Class("spot-fields"))
                {
                    Setters =
                    {
                        new Setter(WrapPanel.OrientationProperty, Orientation.Vertical),
                        new Setter(WrapPanel.ItemSpacingProperty, 12d),
                    },
                },
            },
        });

        // The board label and button both bind to the DataContext, so their text, cards and
        // tooltip come from BoardLabel, BoardCards and BoardTooltip.
        var boardLabel = new TextBlock { Classes = { "section-label", "spot-label" } };
        boardLabel.Bind(TextBlock.TextProperty, new Binding("BoardLabel"));

        var boardCards = new PokerCardPresenter
        {
            ItemSpacing = 4,
            PokerCardSize = PokerCardSize.Small,
        };
        boardCards.Bind(PokerCardPresenter.CardsProperty, new Binding("BoardCards"));

        var boardButton = new BelrirelButton
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            Classes = { "board-cards" },
            Content = boardCards,
        };
        // Clicking the board runs EditBoardCommand; the command's own can-execute state controls
        // whether the button is enabled.
        boardButton.Bind(Button.CommandProperty, new Binding("EditBoardCommand"));
        boardButton.Bind(ToolTip.TipProperty, new Binding("BoardTooltip"));

        var fixedSpotCaption = CreateFieldCaption(
            "Pot and stack are fixed by the line you played to reach this street. To set your own, use New Custom Solve in the Options menu.");
        // The leading "!" negates the bound value, so the caption shows only when IsCustomSpot is
        // false.
        fixedSpotCaption.Bind(Visual.IsVisibleProperty, new Binding("!IsCustomSpot"));

        card.Child = new StackPanel
        {
            Spacing = 12,
            Children =
            {
                new WrapPanel
                {
                    Classes = { "spot-fields" },
                    LineSpacing = 12,
                    Children =
                    {
                        new StackPanel
                        {
                            Spacing = 8,
                            Children = { boardLabel, boardButton },
                        },
                        new StackPanel
                        {
                            Spacing = 8,
                            Children =
                            {
                                new TextBlock { Classes = { "section-label", "spot-label" }, Text = "POT" },
                                CreateSpotField("Pot"),
                            },
                        },
                        new StackPanel
                        {
                            Spacing = 8,
                            Children =
                            {
                                new HelperText
                                {
                                    // The helper text is attached to the label of the
                                    // effective-stack field, not to the field itself.
                                    HelpText = "Smallest remaining stack at the start of the flop.",
                                    Content = new TextBlock { Classes = { "section-label" }, Text = "EFFECTIVE STACK" },
                                },
                                CreateSpotField("EffectiveStack"),
                            },
                        },
                    },
                },
                fixedSpotCaption,
            },
        };

        return card;
    }

    /// <summary>
    /// Registers the card as the "sizing" width container and installs its styles before building
    /// children, so every child is styled by AddSizingStyles from the first layout pass.
    /// </summary>
    private Control CreateSizingCard()
    {
        var card = new Border { Classes = { "resolver-card" } };
        Container.SetName(card, "sizing");
        Container.SetSizing(card, ContainerSizing.Width);

        AddSizingStyles(card);

        var titleRow = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        // The whole title row, including the save/load button, hides when ShowSavedSizings is
        // false.
        titleRow.Bind(Visual.IsVisibleProperty, new Binding("ShowSavedSizings"));

        var savedSizingsButton = new BorderlessButton
        {
            Classes = { "s", "saved-sizings" },
            Content = "Save / load sizes",
        };
        Grid.SetColumn(savedSizingsButton, 1);
        savedSizingsButton.Bind(Button.CommandProperty, new Binding("OpenSavedSizingsCommand"));

        titleRow.Children.Add(new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            Classes = { "section-label" },
            Text = "SIZING",
        });
        titleRow.Children.Add(savedSizingsButton);

        // Street headers are plain strings; each becomes the content from
        // CreateStreetHeaderContent, arranged by the panel from CreateStreetHeadersPanel in column
        // 2 of the header grid.
        var streetHeaders = new ItemsControl
        {
            Classes = { "street-headers" },
            ItemsPanel = new FuncTemplate<Panel?>(() => CreateStreetHeadersPanel()),
            ItemTemplate = new FuncDataTemplate<string>((_, _) => CreateStreetHeaderContent()),
        };
        Grid.SetColumn(streetHeaders, 2);
        streetHeaders.Bind(ItemsControl.ItemsSourceProperty, new Binding("StreetHeaders"));

        // The first column's 156 matches the fixed player-card width set in AddSizingStyles, and
        // the street headers take the star column.
        var sizingHeader = new Grid
        {
            Classes = { "sizing-header" },
            ColumnDefinitions = new ColumnDefinitions("156,64,*"),
            ColumnSpacing = 12,
            Children =
            {
                new TextBlock
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Classes = { "section-label" },
                    Text = "RANGE",
                },
                streetHeaders,
            },
        };

        // One item per entry in Players; each SimResolverPlayerViewModel is rendered by
        // CreatePlayerContent inside the panel from CreatePlayersPanel.
        var players = new ItemsControl
        {
            Classes = { "players" },
            ItemsPanel = new FuncTemplate<Panel?>(() => CreatePlayersPanel()),
            ItemTemplate = new FuncDataTemplate<SimResolverPlayerViewModel>((_, _) => CreatePlayerContent()),
        };
        players.Bind(ItemsControl.ItemsSourceProperty, new Binding("Players"));

        var addPlayerDivider = new Divider { Classes = { "horizontal" } };
        addPlayerDivider.Bind(Visual.IsVisibleProperty, new Binding("CanAddPlayers"));

        // The row is disabled, so its button cannot be pressed, and it is shown with its divider
        // only while CanAddPlayers is true.
        var addPlayerRow = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            IsEnabled = false,
            Orientation = Orientation.Horizontal,
            Spacing = 8,
            Children =
            {
                new BorderlessButton
                {
                    Classes = { "s" },
                    Content = "+ Add player",
                },
                new Chip
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Classes = { "subtle", "neutral", "s" },
                    Text = "Coming soon",
                },
            },
        };
        addPlayerRow.Bind(Visual.IsVisibleProperty, new Binding("CanAddPlayers"));

        card.Child = new StackPanel
        {
            Spacing = 16,
            Children =
            {
                titleRow,
                sizingHeader,
                players,
                addPlayerDivider,
                addPlayerRow,
            },
        };

        return card;
    }

    /// <summary>
    /// All rules here sit on the sizing card, so their class selectors only match controls inside
    /// it. The unqueried rules describe the wide layout; the container query at the end overrides
    /// them when the card is 640px wide or less.
    /// </summary>
    private void AddSizingStyles(Border card)
    {
        // Street labels and street titles are hidden in the wide layout, where the header row
        // names the streets; the narrow query shows them again.
        card.Styles.Add(new Style(x => x.OfType<StackPanel>().Class("street-labels"))
        {
            Setters = { new Setter(Visual.IsVisibleProperty, false) },
        });

        card.Styles.Add(new Style(x => x.Is<Control>().Class("street-title"))
        {
            Setters = { new Setter(Visual.IsVisibleProperty, false) },
        });

        // The streets items control moves to column 2 and gets its panel through a style, so the
        // narrow query can swap in a different panel by setting the same property.
        card.Styles.Add(new Style(x => x.OfType<ItemsControl>().Class("streets"))
        {
            Setters =
            {
                new Setter(Grid.ColumnProperty, 2),
                new Setter(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(() => CreateStreetsPanel())),
            },
        });

        // Hides every size-syntax help control in headers and street rows first; the two rules
        // after it show exactly one per list again.
        card.Styles.Add(new Style(x => Selectors.Or(
            x.OfType<ItemsControl>().Class("street-headers").Descendant().OfType<SizeSyntaxHelp>(),
            x.OfType<ItemsControl>().Class("streets").Descendant().OfType<SizeSyntaxHelp>()))
        {
            Setters = { new Setter(Visual.IsVisibleProperty, false) },
        });

        // Size syntax help shows on the last header column and on the first street row only.
        card.Styles.Add(new Style(x => x.OfType<ItemsControl>().Class("street-headers").Descendant()
            .OfType<ContentPresenter>().NthLastChild(0, 1).Descendant().OfType<SizeSyntaxHelp>())
        {
            Setters = { new Setter(Visual.IsVisibleProperty, true) },
        });

        // NthChild(0, 1) matches only the first item presenter, so just the first street row keeps
        // its help.
        card.Styles.Add(new Style(x => x.OfType<ItemsControl>().Class("streets").Descendant()
            .OfType<ContentPresenter>().NthChild(0, 1).Descendant().OfType<SizeSyntaxHelp>())
        {
            Setters = { new Setter(Visual.IsVisibleProperty, true) },
        });

        // The copy-all button starts hidden in row 1, column 2 of its player layout; only the
        // first player's copy is shown by the next rule.
        card.Styles.Add(new Style(x => x.OfType<BorderlessButton>().Class("copy-all"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, false),
                new Setter(Grid.RowProperty, 1),
                new Setter(Grid.ColumnProperty, 2),
            },
        });

        card.Styles.Add(new Style(x => x.OfType<ItemsControl>().Class("players").Descendant()
            .OfType<ContentPresenter>().NthChild(0, 1).Descendant().OfType<BorderlessButton>().Class("copy-all"))
        {
            Setters = { new Setter(Visual.IsVisibleProperty, true) },
        });

        // The first player has no divider above it, since the NthChild(0, 1) rule hides its
        // player-divider.
        card.Styles.Add(new Style(x => x.OfType<ItemsControl>().Class("players").Descendant()
            .OfType<ContentPresenter>().NthChild(0, 1).Descendant().OfType<Divider>().Class("player-divider"))
        {
            Setters = { new Setter(Visual.IsVisibleProperty, false) },
        });

        // 156px wide, left and top aligned, matching the 156 header column so the RANGE label sits
        // over the cards.
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("player-card"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 156d),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top),
            },
        });

        // Wide card grid, top to bottom: seat in row 0, range button in row 1, unavailable text in
        // row 2 and profile selector in row 3, each spanning two columns except the range button.
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<Grid>().Class("card-seat"))
        {
            Setters =
            {
                new Setter(Grid.RowProperty, 0),
                new Setter(Grid.ColumnSpanProperty, 2),
            },
        });

        card.Styles.Add(new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<BelrirelButton>().Class("card-range"))
        {
            Setters = { new Setter(Grid.RowProperty, 1) },
        });

        card.Styles.Add(new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<TextBlock>().Class("card-unavailable"))
        {
            Setters =
            {
                new Setter(Grid.RowProperty, 2),
                new Setter(Grid.ColumnSpanProperty, 2),
            },
        });

        card.Styles.Add(new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<BelrirelButton>().Class("profile-select"))
        {
            Setters =
            {
                new Setter(Grid.RowProperty, 3),
                new Setter(Grid.ColumnSpanProperty, 2),
            },
        });

        // Narrow cards drop the column headers and lay each player out in rows.
        card.Styles.Add(new ContainerQuery
        {
            Name = "sizing",
            Query = StyleQueries.Width(null, StyleQueryComparisonOperator.LessThanOrEquals, 640),
            Children =
            {
                new Style(x => x.OfType<Grid>().Class("sizing-header"))
                {
                    Setters = { new Setter(Visual.IsVisibleProperty, false) },
                },
                new Style(x => x.OfType<StackPanel>().Class("row-labels"))
                {
                    Setters = { new Setter(Visual.IsVisibleProperty, false) },
                },
                new Style(x => x.OfType<Border>().Class("player-card"))
                {
                    Setters =
                    {
                        new Setter(Layoutable.WidthProperty, double.NaN),
                        new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                        new Setter(Grid.ColumnSpanProperty, 3),
                    },
                },
                new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<BelrirelButton>().Class("card-range"))
                {
                    Setters =
                    {
                        new Setter(Grid.RowProperty, 0),
                        new Setter(Grid.RowSpanProperty, 4),
                    },
                },
                new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<Grid>().Class("card-seat"))
                {
                    Setters =
                    {
                        new Setter(Grid.ColumnProperty, 1),
                        new Setter(Grid.ColumnSpanProperty, 1),
                        new Setter(Layoutable.MarginProperty, new Thickness(14, 0, 0, 0)),
                        new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left),
                    },
                },
                new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<TextBlock>().Class("card-unavailable"))
                {
                    Setters =
                    {
                        new Setter(Grid.ColumnProperty, 1),
                        new Setter(Grid.ColumnSpanProperty, 1),
                        new Setter(Layoutable.MarginProperty, new Thickness(14, 0, 0, 0)),
                    },
                },
                new Style(x => x.OfType<Border>().Class("player-card").Descendant().OfType<BelrirelButton>().Class("profile-select"))
                {
                    Setters =
                    {
                        new Setter(Grid.ColumnProperty, 1),
                        new Setter(Grid.ColumnSpanProperty, 1),
                        new Setter(Layoutable.MarginProperty, new Thickness(14, 0, 0, 0)),
                        new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Bottom),
                    },
                },
                new Style(x => x.OfType<StackPanel>().Class("street-labels"))
                {
                    Setters = { new Setter(Visual.IsVisibleProperty, true) },
                },
                new Style(x => x.Is<Control>().Class("street-title"))
                {
                    Setters = { new Setter(Visual.IsVisibleProperty, true) },
                },
                new Style(x => x.OfType<Panel>().Class("donk-slot").Not(y => y.Class("street-donk")))
                {
                    // Hides every donk slot without street-donk, which includes the player-donk
                    // slots the view-level style would otherwise show.
                    Setters = { new Setter(Visual.IsVisibleProperty, false) },
                },
                new Style(x => x.OfType<ItemsControl>().Class("streets"))
                {
                    Setters =
                    {
                        new Setter(Grid.RowProperty, 1),
                        new Setter(Grid.ColumnProperty, 0),
                        new Setter(Grid.ColumnSpanProperty, 3),
                        new Setter(Layoutable.MarginProperty, new Thickness(0, 16, 0, 0)),
                        new Setter(ItemsControl.ItemsPanelProperty, new FuncTemplate<Panel?>(() => CreateNarrowStreetsPanel())),
                    },
                },
                new Style(x => x.OfType<BorderlessButton>().Class("copy-all"))
                {
                    Setters =
                    {
                        new Setter(Grid.RowProperty, 2),
                        new Setter(Grid.ColumnProperty, 0),
                        new Setter(Grid.ColumnSpanProperty, 3),
                        new Setter(Layoutable.MarginProperty, new Thickness(0, 8, 0, 0)),
                    },
                },
            },
        });
    }

    /// <summary>
    /// The advanced panel takes the Advanced object as its DataContext, so every field path below
    /// resolves against it rather than the view's own data. It is capped at 480px and registered as
    /// the "advanced" width container.
    /// </summary>
    private Control CreateAdvancedAccordion()
    {
        var advanced = new StackPanel
        {
            MaxWidth = 480,
            HorizontalAlignment = HorizontalAlignment.Left,
            Spacing = 12,
        };
        Container.SetName(advanced, "advanced");
        Container.SetSizing(advanced, ContainerSizing.Width);
        advanced.Bind(StyledElement.DataContextProperty, new Binding("Advanced"));

        // In the wide layout the three bet-cap fields share a 256px right-aligned grid.
        advanced.Styles.Add(new Style(x => x.OfType<UniformGrid>().Class("bet-caps"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 256d),
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right),
            },
        });

        // Narrow panels put the bet caps below their label at full width.
        advanced.Styles.Add(new ContainerQuery
        {
            Name = "advanced",
            Query = StyleQueries.Width(null, StyleQueryComparisonOperator.LessThanOrEquals, 400),
            Children =
            {
                new Style(x => x.OfType<TextBlock>().Class("bet-caps-label"))
                {
                    Setters =
                    {
                        new Setter(DockPanel.DockProperty, Dock.Top),
                        new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 8)),
                    },
                },
                new Style(x => x.OfType<UniformGrid>().Class("bet-caps"))
                {
                    Setters =
                    {
                        new Setter(Layoutable.WidthProperty, double.NaN),
                        new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                    },
                },
            },
        });

        // Labels that need a unit explanation stack a caption under the label text before being
        // placed in the row.
        advanced.Children.Add(CreateFieldRow(
            new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Children =
                {
                    CreateFieldLabel("All-in threshold"),
                    CreateFieldCaption("of starting stack"),
                },
            },
            CreateAdvancedField("AllInThreshold", "%")));

        advanced.Children.Add(CreateFieldRow(
            new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Children =
                {
                    CreateFieldLabel("Add all-in only if less than"),
                    CreateFieldCaption("times the pot"),
                },
            },
            CreateAdvancedField("AddAllInThreshold", "x")));

        advanced.Children.Add(CreateFieldRow(
            CreateFieldLabel("Minimum bet size"),
            CreateAdvancedField("MinimumBetSize", "bb")));

        advanced.Children.Add(CreateFieldRow(
            CreateFieldLabel("Merge sizes within"),
            CreateAdvancedField("MergeThreshold", "%")));

        var betCapsLabel = CreateFieldLabel("Bet caps");
        betCapsLabel.Classes.Add("bet-caps-label");

        // The DockPanel lets the last child, the bet-cap grid, fill whatever the label leaves,
        // which is what the narrow query's top docking relies on.
        advanced.Children.Add(new DockPanel
        {
            Children =
            {
                betCapsLabel,
                new UniformGrid
                {
                    Classes = { "bet-caps" },
                    ColumnSpacing = 8,
                    Columns = 3,
                    Children =
                    {
                        CreateField("FlopBetCap", "flop"),
                        CreateField("TurnBetCap", "turn"),
                        CreateField("RiverBetCap", "river"),
                    },
                },
            },
        });

        // The switch writes IncludeRake, and both rake rows below read the same property to show
        // or hide.
        var includeRakeSwitch = new ToggleSwitch
        {
            VerticalAlignment = VerticalAlignment.Center,
            Classes = { "s" },
        };
        includeRakeSwitch.Bind(ToggleButton.IsCheckedProperty, new Binding("IncludeRake"));
        advanced.Children.Add(CreateFieldRow(CreateFieldLabel("Include rake"), includeRakeSwitch));

        var rakeLabel = CreateFieldLabel("Rake");
        rakeLabel.VerticalAlignment = VerticalAlignment.Center;
        var rakeRow = CreateFieldRow(rakeLabel, CreateAdvancedField("Rake", "%"));
        rakeRow.Bind(Visual.IsVisibleProperty, new Binding("IncludeRake"));
        advanced.Children.Add(rakeRow);

        var rakeCapLabel = CreateFieldLabel("Rake cap");
        rakeCapLabel.VerticalAlignment = VerticalAlignment.Center;
        var rakeCapField = CreateAdvancedField("RakeCap", "bb");
        // The placeholder shows "None" while the rake-cap text is empty.
        rakeCapField.PlaceholderText = "None";
        var rakeCapRow = CreateFieldRow(rakeCapLabel, rakeCapField);
        rakeCapRow.Bind(Visual.IsVisibleProperty, new Binding("IncludeRake"));
        advanced.Children.Add(rakeCapRow);

        // The accordion shares the resolver-card class, so the view-level accordion styles give it
        // the card background and border.
        return new Accordion
        {
            Classes = { "resolver-card" },
            Header = new TextBlock
            {
                Classes = { "section-label" },
                Text = "ADVANCED",
            },
            Content = advanced,
        };
    }
}
