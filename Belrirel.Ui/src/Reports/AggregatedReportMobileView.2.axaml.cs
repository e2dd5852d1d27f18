/*
 * Supplies the icon shapes and the two row templates used by the mobile report view. Each template
 * builds a fresh control for one ReportRow item. That control binds its Row to the item itself,
 * and its style, metrics, layout and selection properties to the view model of the enclosing
 * UserControl through ViewModelBinding.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

public partial class AggregatedReportMobileView : UserControl
{
    // ─── Icon geometries ────────────────────────────────────────────────────

    private static Geometry SearchIconGeometry =>
        StreamGeometry.Parse("M7,2.5 A4.5,4.5 0 1 1 7,11.5 A4.5,4.5 0 1 1 7,2.5 Z M10.3,10.3 L14,14");

    /// <summary>
    /// Being expression-bodied, each icon property parses its path data again on every read and
    /// returns a new Geometry.
    /// </summary>
    private static Geometry FilterIconGeometry =>
        StreamGeometry.Parse("M2,3 H14 L9.5,8.5 V13 L6.5,14.5 V8.5 Z");

    private static Geometry SlidersIconGeometry =>
        StreamGeometry.Parse("M2,4 H14 M2,8 H14 M2,12 H14 M5,2.5 V5.5 M11,6.5 V9.5 M7,10.5 V13.5");

    private static Geometry ChevronDownGeometry =>
        StreamGeometry.Parse("M4,6 L8,10 L12,6");

    // ─── Row templates ──────────────────────────────────────────────────────

    /// <summary>Card layout for a report row; tapping selects it through the view model.</summary>
    private IDataTemplate CardRowTemplate => new FuncDataTemplate<ReportRow>((_, _) =>
    {
        var card = new ReportCardRowControl();
        card.Bind(ReportCardRowControl.CardStyleProperty, ViewModelBinding("CardStyle"));
        card.Classes.Add("selectable");
        card.Bind(ReportCardRowControl.MetricsProperty, ViewModelBinding("Metrics"));
        // An empty Binding takes the template's data context, so the card receives the ReportRow
        // item it was created for rather than a view-model value.
        card.Bind(ReportCardRowControl.RowProperty, new Binding());
        card.Bind(ReportCardRowControl.SelectCommandProperty, ViewModelBinding("SelectCommand"));
        card.Bind(ReportCardRowControl.SelectedBoardIndexProperty, ViewModelBinding("SelectedBoardIndex"));
        card.Bind(ReportCardRowControl.SortColumnProperty, ViewModelBinding("SortColumn"));
        return card;
    });

    /// <summary>Board layout for a report row, wrapped in a button that reports clicks.</summary>
    private IDataTemplate BoardRowTemplate => new FuncDataTemplate<ReportRow>((_, _) =>
    {
        var button = new Button();
        button.Classes.Add("board-row");
        // The handler is attached to each button the template creates, so every board row sends
        // its clicks to OnBoardRowClicked.
        button.Click += OnBoardRowClicked;

        var row = new ReportRowControl();
        button.Content = row;
        row.Bind(ReportRowControl.CardStyleProperty, ViewModelBinding("CardStyle"));
        row.Classes.Add("plain");
        row.Bind(ReportRowControl.LayoutProperty, ViewModelBinding("TableLayout"));
        row.Bind(ReportRowControl.RowProperty, new Binding());
        return button;
    });

    /// <summary>
    /// FindAncestor with AncestorType UserControl resolves to the nearest UserControl above the
    /// bound control, so the path reads that ancestor's DataContext instead of the row item.
    /// </summary>
    private static Binding ViewModelBinding(string property) =>
        new($"DataContext.{property}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl)
            }
        };
}
