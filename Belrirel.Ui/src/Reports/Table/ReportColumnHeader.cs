using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// One column heading — display only.
/// </summary>
public sealed record ReportColumnHeader(ReportColumn Column, bool IsSorted, bool Descending) {
    /// <summary>What every header and row cell adds around its text.</summary>
    private const double HeaderChrome = 19;

    public string Id => Column.Id;
    public string Header => Column.Header;
    /// <summary>
    /// Measure upper-cases the same way, so the measured width fits the caps that are shown.
    /// </summary>
    public string Heading => Column.Header.ToUpperInvariant();
    public double Width => Column.Width;
    public string? Description => Column.Description;
    public bool IsSortable => Column.Sort != ReportSortKind.None;
    public bool IsNumeric => Column.Kind == ReportColumnKind.Value;

    /// <summary>
    /// This is empty when unsorted, but Measure still counts the arrow's room, so sorting never
    /// widens the column.
    /// </summary>
    public string SortGlyph => IsSorted
        ? Descending ? "↓" : "↑"
        : string.Empty;

    /// <summary>
    /// The width a heading needs, in caps at the cell's own face — measured here
    /// because <see cref="ReportColumn.Width"/> is the longest value and the header
    /// mostly is not. The arrow is measured too.
    /// </summary>
    public static double Measure(string header) =>
        TextWidth(header.ToUpperInvariant()) + ArrowWidth.Value + HeaderChrome;

    /// <summary>Its widest glyph, so ↓ and ↑ cost the column the same.</summary>
    private static readonly Lazy<double> ArrowWidth = new(() => TextWidth("↓"));

    /// <summary>What a run of text needs at the header's measured face.</summary>
    private static double TextWidth(string text) {
        // The family, size and weight must match the header cell in the view, or the measured
        // width drifts from the drawn one.
        var block = new TextBlock {
            Text = text,
            FontFamily = GlobalFonts.Montserrat,
            FontSize = HeaderFontSize,
            FontWeight = FontWeight.Medium,
        };
        // An infinite bound keeps the text on one line, so DesiredSize.Width is the width of the
        // whole run.
        block.Measure(Avalonia.Size.Infinity);
        return block.DesiredSize.Width;
    }

    /// <summary>Matches the header cell's <c>FontSize</c> in the view.</summary>
    private const double HeaderFontSize = 12;
}
