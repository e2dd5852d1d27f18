namespace Belrirel.Ui.Features.Reports.Table;

/// <summary>
/// One value column's reading of a board: the value, whether it is a share (shown as a percent) rather than
/// chips, and when its cell is dimmed.
/// </summary>
internal sealed record ReportValueSlot(Func<ReportBoardData, double?> Read, bool IsShare, Func<ReportBoardData, bool>? IsDim = null);

/// <summary>Which optional column groups the report table shows.</summary>
public sealed record ReportColumnToggles(bool ShowGlobal, bool ShowActionEvs);
