using Avalonia.Media;
using Belrirel.Ui.Features.Reports.Filters;

namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// One grid row: a distinct flop, with its strategy bar, reach and
/// value cells.
/// </summary>
public sealed class ReportRow
{
    /// <summary>
    /// Id, Board, Strategy, Cells and Values are required, so every row, the totals row included,
    /// sets them in its initializer. Texture, Reach, Dims and IsTotals fall back to their defaults,
    /// and an empty Dims reads as nothing dimmed.
    /// </summary>
    public required int Id { get; init; }
    public required string Board { get; init; }

    /// <summary>
    /// The flop's strategic texture, for the filter's texture dropdown.
    /// </summary>
    public ReportBoardTexture Texture { get; init; }

    /// <summary>
    /// The row's strategy bar segments. Empty when no report data reaches
    /// this line.
    /// </summary>
    public required IReadOnlyList<ReportStrategySegment> Strategy { get; init; }

    /// <summary>The mass reaching this line from the parent node.</summary>
    public double Reach { get; init; }

    /// <summary>
    /// Every value cell's display text.
    /// </summary>
    public required string[] Cells { get; init; }

    /// <summary>
    /// The parsed numeric value per cell, null where no number stands.
    /// </summary>
    public required double?[] Values { get; init; }

    /// <summary>
    /// Per value (parallel to <see cref="Values"/>): whether the cell is
    /// shown dimmed.
    /// </summary>
    public bool[] Dims { get; init; } = [];

    /// <summary>Whether the value at <paramref name="valueIndex"/> is
    /// dimmed; absent flags read as not dimmed.</summary>
    public bool IsDim(int valueIndex) => valueIndex >= 0 && valueIndex < Dims.Length && Dims[valueIndex];

    /// <summary>
    /// Whether this is the totals row.
    /// </summary>
    public bool IsTotals { get; init; }
}
