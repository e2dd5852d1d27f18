/*
 * Builds the drill history view in code: cell and row styles, a header shown only when
 * UiSelectedHistory is false, and a scrolling list of DrillHistory items built by
 * BuildHistoryItem.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillHistoryView : UserControl
{
    /// <summary>
    /// Content is built first; the name scope that registers this control as "root" is created and
    /// completed last.
    /// </summary>
    private void InitializeComponent()
    {
        Name = "root";

        Styles.Add(new Style(x => x.OfType<Border>().Class("header-cell"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x10FFFFFF)),
                new Setter(Border.PaddingProperty, new Thickness(10, 5, 10, 5)),
                new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0x20FFFFFF)),
                new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("header-cell").Descendant().OfType<TextBlock>())
        {
            Setters =
            {
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("data-cell"))
        {
            Setters =
            {
                new Setter(Border.PaddingProperty, new Thickness(10, 5, 10, 5)),
                new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0x10FFFFFF)),
                new Setter(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("data-cell").Descendant().OfType<TextBlock>())
        {
            Setters =
            {
                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
            }
        });
        Styles.Add(new Style(x => x.OfType<TextBlock>().Class("incorrect-action"))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFF6B6B)),
                new Setter(TextBlock.FontStyleProperty, FontStyle.Italic),
                new Setter(TextBlock.PaddingProperty, new Thickness(2, 0, 2, 0)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Grid>().Class("incorrect-row").Descendant().OfType<TextBlock>())
        {
            Setters =
            {
                new Setter(Visual.OpacityProperty, 0.7),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("hand-row"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFF)),
                new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("hand-row").Class(":pointerover"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x10FFFFFF)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("expanded-row"))
        {
            Setters =
            {
                new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0xFFDAA520)),
                new Setter(Border.BorderThicknessProperty, new Thickness(1)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("mobile-hand-card"))
        {
            Setters =
            {
                new Setter(Border.CornerRadiusProperty, new CornerRadius(6)),
                new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0x30FFFFFF)),
                new Setter(Border.BorderThicknessProperty, new Thickness(1)),
                new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFF0A1A10)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("mobile-hand-card").Class("incorrect"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, new ImmutableSolidColorBrush(0x10FF6B6B)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("mobile-hand-card").Class("expanded"))
        {
            Setters =
            {
                new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0xFFDAA520)),
                new Setter(Border.BorderThicknessProperty, new Thickness(2)),
            }
        });
        Styles.Add(new Style(x => x.OfType<Border>().Class("expander-column"))
        {
            Setters =
            {
                new Setter(Layoutable.WidthProperty, 45.0),
            }
        });

        Border HeaderCell(int column, Control child)
        {
            var cell = new Border { Child = child };
            cell.Classes.Add("header-cell");
            Grid.SetColumn(cell, column);
            return cell;
        }

        TextBlock HeaderText(string text) => new TextBlock { FontWeight = FontWeight.Bold, Text = text };

        var header = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,0.8*,*,*,*,0.8*,0.7*")
        };
        DockPanel.SetDock(header, Dock.Top);
        header.Bind(IsVisibleProperty, new Binding("!UiSelectedHistory"));

        var expanderCell = HeaderCell(0, HeaderText(""));
        expanderCell.Classes.Add("expander-column");
        header.Children.Add(expanderCell);
        header.Children.Add(HeaderCell(1, HeaderText("Hero")));
        header.Children.Add(HeaderCell(2, HeaderText("Board")));
        header.Children.Add(HeaderCell(3, HeaderText("You")));
        header.Children.Add(HeaderCell(4, HeaderText("Best")));
        header.Children.Add(HeaderCell(5, new HelperText
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            FontWeight = FontWeight.Bold,
            HelpText = "Average ev difference of first attempts.",
            Content = "EV BB"
        }));
        header.Children.Add(HeaderCell(6, HeaderText("Sim")));

        var historyItems = new ItemsControl
        {
            ItemTemplate = new FuncDataTemplate<DrillGameHistory>((_, _) => BuildHistoryItem())
        };
        historyItems.Bind(ItemsControl.ItemsSourceProperty, new Binding(nameof(DrillHistoryViewModel.DrillHistory)));

        var scrollViewer = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Content = new StackPanel
            {
                Children = { historyItems }
            }
        };

        Content = new DockPanel
        {
            Children = { header, scrollViewer }
        };

        var nameScope = new NameScope();
        nameScope.Register("root", this);
        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }
}
