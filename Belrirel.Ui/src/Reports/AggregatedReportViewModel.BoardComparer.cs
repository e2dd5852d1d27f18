using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// The flop report for one aggregated sim: every board's columns in one table, with a compare area of one
/// board-versus-metric chart per selected metric.
/// </summary>
public sealed partial class AggregatedReportViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Built once from CompareBoards and shared by every sort, so ordering rows by board allocates
    /// no new comparer.
    /// </summary>
    private static readonly IComparer<ReportRow> ByBoard = Comparer<ReportRow>.Create(CompareBoards);
}
