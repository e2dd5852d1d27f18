namespace Belrirel.Ui.Features.Reports;

/// <summary>
/// Whether a report shows as a table or as a graph.
/// </summary>
public enum ReportViewMode
{
	Table,
	Graph
}
