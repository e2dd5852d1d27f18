/*
 * Builds item and panel templates in code for the report view's item controls, as static fields
 * shared by every instance of the view. Each panel template creates a new panel whenever it is
 * applied. The row template creates one ReportRowControl per ReportRow. It wires that control to
 * the row item, to the view model of the enclosing UserControl through ViewModelBinding, and to
 * the horizontal scroll position of the nearest ScrollViewer.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Belrirel.Ui.Features.Reports.Table;
using Poker.Game.Cards;
using System.ComponentModel;

namespace Belrirel.Ui.Features.Reports;

public partial class AggregatedReportView : UserControl
{
    /// <summary>
    /// Lays out the color-by options left to right, wrapping to new lines, with 8 units of space
    /// between items and between lines.
    /// </summary>
    private static readonly ITemplate<Panel?> ColorByOptionsPanelTemplate =
        new FuncTemplate<Panel?>(() => new WrapPanel
        {
            ItemSpacing = 8,
            LineSpacing = 8,
            Orientation = Orientation.Horizontal
        });

    private static readonly IDataTemplate ColorByOptionTemplate =
        new FuncDataTemplate<ReportColorByOption>((_, _) =>
        {
            // The binding is resolved against the item's DataContext, so each option shows its
            // DisplayName.
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
            return text;
        });

    private static readonly ITemplate<Panel?> HorizontalWrapPanelTemplate =
        new FuncTemplate<Panel?>(() => new WrapPanel
        {
            Orientation = Orientation.Horizontal
        });

    private static readonly ITemplate<Panel?> HorizontalStackPanelTemplate =
        new FuncTemplate<Panel?>(() => new StackPanel
        {
            Orientation = Orientation.Horizontal
        });

    /// <summary>
    /// A virtualizing panel, so rows outside the viewport need not be realized.
    /// </summary>
    private static readonly ITemplate<Panel?> RowsPanelTemplate =
        new FuncTemplate<Panel?>(() => new VirtualizingStackPanel
        {
            Orientation = Orientation.Vertical
        });

    private static readonly IDataTemplate ReportRowTemplate =
        new FuncDataTemplate<ReportRow>((_, _) =>
        {
            var row = new ReportRowControl();
            row.Bind(ReportRowControl.CardStyleProperty, ViewModelBinding("CardStyle"));
            row.Classes.Add("selectable");
            row.Bind(ReportRowControl.LayoutProperty, ViewModelBinding("Layout"));
            // Tracks the horizontal offset of the nearest ancestor ScrollViewer, so the value
            // updates as the user scrolls sideways.
            row.Bind(ReportRowControl.PinnedOffsetProperty, new Binding("Offset.X")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(ScrollViewer)
                }
            });
            // An empty-path binding passes the row's own DataContext, the ReportRow item, to
            // RowProperty.
            row.Bind(ReportRowControl.RowProperty, new Binding());
            row.Bind(ReportRowControl.SelectCommandProperty, ViewModelBinding("SelectRowCommand"));
            row.Bind(ReportRowControl.SelectedBoardIndexProperty, ViewModelBinding("SelectedBoardIndex"));
            return row;
        });

    /// <summary>
    /// Rows = 1 places every child in a single row of equal-width cells.
    /// </summary>
    private static readonly ITemplate<Panel?> SingleRowGridTemplate =
        new FuncTemplate<Panel?>(() => new UniformGrid
        {
            Rows = 1
        });

    /// <summary>
    /// Prefixes the path with DataContext and resolves it from the nearest ancestor UserControl, so
    /// templated items can reach the view's model; for example, "Layout" becomes
    /// "DataContext.Layout".
    /// </summary>
    private static Binding ViewModelBinding(string property) =>
        new Binding($"DataContext.{property}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl)
            }
        };
}
