/*
 * Builds, in code, the control tree that displays one street of a drill day: an outer border whose
 * "card" class follows the data context's IsCard flag, a coloured rating edge, a header row, an
 * optional board row and a list of decision rows. Every visible value comes from bindings to the
 * data context, so one tree can be built and then handed any street's data. The styles attached to
 * the border switch the whole tree between a plain look and a card look, depending only on whether
 * that class is present. The two resources looked up during the build must already be reachable
 * from this control.
 */
using Belrirel.Ui.Features.Hand.Views;
using Belrirel.Ui.Features.Poker.Views;
using Belrirel.Ui.Features.Runout.Views;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Threading;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Localization;

namespace Belrirel.Ui.Features.PlayerInsights.Drills;

public partial class DrillDayDetailView : UserControl
{
    public DrillDayDetailView() => InitializeComponent();

    /// <summary>
    /// Builds the card shown for one <see cref="DrillDayStreetViewModel"/>:
    /// a rating edge, the street header with board cards and rating badge,
    /// and the street's decision rows.
    /// </summary>
    private Control BuildStreetCard()
    {
        var card = new Border();
        // The class is added while IsCard is true and removed while it is false; every selector
        // below that names "card" depends on this toggle.
        card.BindClass("card", new Binding("IsCard"), null!);

        // Base look for the street name. When the card class is present, the later descendant
        // style overrides the size and foreground, while the weight and letter spacing still come
        // from here.
        card.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("street-name"))
        {
            Setters =
            {
                new Setter(TextBlock.FontSizeProperty, 12.5),
                new Setter(TextBlock.FontWeightProperty, FontWeight.SemiBold),
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale050")),
                new Setter(TextBlock.LetterSpacingProperty, -0.275),
            },
        });
        // Matches only the outer border while it has the card class. ClipToBounds keeps the
        // 3-pixel rating edge inside the 12-pixel rounded corners.
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("card"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")),
                new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0xFF252531)),
                new Setter(Border.BorderThicknessProperty, new Thickness(1)),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(12)),
                new Setter(Visual.ClipToBoundsProperty, true),
            },
        });
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("card").Descendant().OfType<StackPanel>().Class("street-body"))
        {
            Setters =
            {
                new Setter(Layoutable.MarginProperty, new Thickness(12)),
            },
        });
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("card").Descendant().OfType<TextBlock>().Class("street-name"))
        {
            Setters =
            {
                new Setter(TextBlock.FontSizeProperty, 10d),
                new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("BrushGreyscale300")),
            },
        });
        // In card mode the horizontal rule is hidden, so the header's star column is left empty
        // and the badge stays pushed to the right.
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("card").Descendant().OfType<Border>().Class("street-rule"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, false),
            },
        });
        // Outside a card, trailing EV text is hidden; the next style turns it back on inside a
        // card. Together with the inline style, each mode shows one EV form.
        card.Styles.Add(new Style(x => x.OfType<TextBlock>().Class("ev-trailing"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, false),
            },
        });
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("card").Descendant().OfType<TextBlock>().Class("ev-trailing"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, true),
            },
        });
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("card").Descendant().OfType<TextBlock>().Class("ev-inline"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, false),
            },
        });
        card.Styles.Add(new Style(x => x.OfType<Border>().Class("card").Descendant().OfType<Border>().Class("decision-edge"))
        {
            Setters =
            {
                new Setter(Visual.IsVisibleProperty, false),
            },
        });

        // Column 0 sizes to the rating edge, which is zero width while the edge is hidden. Column
        // 1 takes the remaining width for the body.
        var layout = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        card.Child = layout;

        var ratingEdge = new Border { Width = 3 };
        Grid.SetColumn(ratingEdge, 0);
        // The same Rating converter also colours the badge, so the edge and the badge always
        // match.
        ratingEdge.Bind(Border.BackgroundProperty, new Binding(nameof(DrillDayStreetViewModel.Rating))
        {
            Converter = BelrirelConverters.RatingToForegroundBrush,
        });
        // The edge is shown only in card mode, matching the card border that clips it.
        ratingEdge.Bind(Visual.IsVisibleProperty, new Binding("IsCard"));
        layout.Children.Add(ratingEdge);

        var body = new StackPanel { Spacing = 9 };
        Grid.SetColumn(body, 1);
        body.Classes.Add("street-body");
        layout.Children.Add(body);

        // Column layout: name (Auto), header board (Auto), rule (*), badge (Auto). The star column
        // absorbs the spare width, which keeps the badge right-aligned.
        var header = new Grid
        {
            VerticalAlignment = VerticalAlignment.Center,
            ColumnDefinitions = new ColumnDefinitions("Auto,Auto,*,Auto"),
        };
        body.Children.Add(header);

        var streetName = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(streetName, 0);
        streetName.Classes.Add("street-name");
        streetName.Bind(TextBlock.TextProperty, new Binding(nameof(DrillDayStreetViewModel.Name)));
        header.Children.Add(streetName);

        var headerBoard = new PokerCardPresenter
        {
            Margin = new Thickness(10, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            ItemSpacing = 3,
            PokerCardSize = PokerCardSize.Small,
        };
        Grid.SetColumn(headerBoard, 1);
        headerBoard.Bind(PokerCardPresenter.CardsProperty, new Binding("BoardCards"));
        // The board appears in the header only when it is not placed below it and there are cards.
        // For example, with IsBoardBelowHeader false and HasBoardCards true, the And converter
        // yields true.
        headerBoard.Bind(Visual.IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("!IsBoardBelowHeader"),
                new Binding("HasBoardCards"),
            },
        });
        header.Children.Add(headerBoard);

        var streetRule = new Border
        {
            Height = 1,
            Margin = new Thickness(10, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Background = this.FindResource("TableCellBorderBrush") as IBrush,
        };
        Grid.SetColumn(streetRule, 2);
        streetRule.Classes.Add("street-rule");
        header.Children.Add(streetRule);

        var ratingBadge = new Border
        {
            Height = 24,
            Padding = new Thickness(8, 0, 8, 0),
            VerticalAlignment = VerticalAlignment.Center,
            CornerRadius = new CornerRadius(1000),
        };
        Grid.SetColumn(ratingBadge, 3);
        ratingBadge.Bind(Border.BackgroundProperty, new Binding(nameof(DrillDayStreetViewModel.Rating))
        {
            Converter = BelrirelConverters.RatingToForegroundBrush,
        });
        ratingBadge.Bind(Visual.IsVisibleProperty, new Binding("HasRatingLabel"));
        header.Children.Add(ratingBadge);

        var ratingText = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 10,
            FontWeight = FontWeight.SemiBold,
        };
        // The text uses the on-colour brush for the same Rating, so the label stays readable on
        // the badge's background.
        ratingText.Bind(TextBlock.ForegroundProperty, new Binding(nameof(DrillDayStreetViewModel.Rating))
        {
            Converter = BelrirelConverters.RatingToOnColorBrush,
        });
        ratingText.Bind(TextBlock.TextProperty, new Binding("RatingLabel"));
        ratingBadge.Child = ratingText;

        var bodyBoard = new PokerCardPresenter
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            ItemSpacing = 3,
            PokerCardSize = PokerCardSize.Small,
        };
        bodyBoard.Bind(PokerCardPresenter.CardsProperty, new Binding("BoardCards"));
        // In card mode the board moves into the body below the header. This is gated on IsCard
        // instead of IsBoardBelowHeader, so the two boards can both show or both hide if those
        // flags disagree.
        bodyBoard.Bind(Visual.IsVisibleProperty, new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("IsCard"),
                new Binding("HasBoardCards"),
            },
        });
        body.Children.Add(bodyBoard);

        // Each decision is rendered through the DecisionRowTemplate resource. The panel comes from
        // BuildDecisionItemsPanel, which is called through the FuncTemplate.
        var decisions = new ItemsControl
        {
            ItemTemplate = this.FindResource("DecisionRowTemplate") as IDataTemplate,
            ItemsPanel = new FuncTemplate<Panel?>(BuildDecisionItemsPanel),
        };
        decisions.Bind(ItemsControl.ItemsSourceProperty, new Binding(nameof(DrillDayStreetViewModel.Decisions)));
        body.Children.Add(decisions);

        // Only the outer border is returned; the caller supplies the data context that every
        // binding above reads.
        return card;
    }
}
