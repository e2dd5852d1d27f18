/*
 * Chart styles for the report graph: scatter, lines or a mix of both.
 */
namespace Belrirel.Ui.Features.Reports;

public enum ReportChartKind
{
	Scatter,
	Lines,
	Mix
}
