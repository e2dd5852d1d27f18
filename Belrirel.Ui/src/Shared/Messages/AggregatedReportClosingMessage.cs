using Belrirel.Ui.Features.Reports;

namespace Belrirel.Ui.Features.Shared.Messages
{
    /// <summary>
    /// Signals that an aggregated report should be closed.
    /// </summary>
    public sealed record AggregatedReportClosingMessage(ReportLineTarget Line, string Board);
}
