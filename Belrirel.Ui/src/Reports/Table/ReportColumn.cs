namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// One column of the hand pivot. <see cref="Id"/> is the stable key — the
/// <see cref="ReportRow.Cells"/> run, the <see cref="ReportSort"/> and the grid's
/// <c>ItemsControl.Tag</c> all name it. <see cref="ValueIndex"/> is the column's
/// position in <see cref="ReportRow.Values"/> (-1 for a computed column).
/// </summary>
public sealed record ReportColumn {
    public required string Id { get; init; }
    public required string Header { get; init; }
    /// <summary>
    /// This is sized to the longest value, not the heading. ReportColumnHeader.Measure gives the
    /// width the heading needs.
    /// </summary>
    public required double Width { get; init; }
    public required ReportColumnKind Kind { get; init; }

    /// <summary>The display label; falls back to <see cref="Header"/> when none is set.</summary>
    public string Label { get => field ?? Header; init; }
    public string? Description { get; init; }
    public string? Category { get; init; }
    public bool GroupStart { get; init; }
    /// <summary>
    /// None makes the heading unsortable through ReportColumnHeader.IsSortable.
    /// </summary>
    public ReportSortKind Sort { get; init; } = ReportSortKind.None;

    /// <summary>Position in each row's Values; -1 when the column has none.</summary>
    public int ValueIndex { get; init; } = -1;

    /// <summary>A frequency or share, shown as a percentage.</summary>
    public bool IsShare { get; init; }

    /// <summary>The break-even line — a value equal to it is exactly zero EV.</summary>
    public double? Baseline { get; init; }

    /// <summary>
    /// This is the same test as ReportColumnHeader.IsNumeric, so change the two together.
    /// </summary>
    public bool IsNumeric => Kind == ReportColumnKind.Value;
}

/// <summary>
/// A column's id and direction. <see cref="ColumnId"/> is the column's
/// <see cref="ReportColumn.Id"/> — the id is what <see cref="ReportRow.Cells"/> and
/// the <see cref="ReportColumn"/>s are keyed by, so the sort names it the same way.
/// </summary>
public sealed record ReportSort(string ColumnId, bool Descending) {
    /// <summary>
    /// The board column is referenced only by this Id string, so the two must stay identical.
    /// Descending puts the largest values first.
    /// </summary>
    public static readonly ReportSort Default = new("board", Descending: true);
}
