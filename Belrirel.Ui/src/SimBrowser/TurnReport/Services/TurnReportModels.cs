namespace Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

/// <summary>
/// A turn report for one node: its board and line, one entry per turn card, and the report nodes.
/// </summary>
public sealed record TurnReportResponse
{
  /// <summary>
  /// These defaults keep the strings and lists non-null when the JSON omits them.
  /// </summary>
  public string NodeId { get; init; } = "";
  public IReadOnlyList<string> Board { get; init; } = Array.Empty<string>();
  public string Line { get; init; } = "";
  public IReadOnlyList<TurnReportCard> Cards { get; init; } = Array.Empty<TurnReportCard>();
  /// <summary>
  /// Unlike the other lists, Nodes has no default and stays null when the JSON leaves it out.
  /// </summary>
  public IReadOnlyList<TurnReportNode> Nodes { get; init; }
}

/// <summary>
/// One entry per turn card; NodeId is that card's node and can be requested on its own.
/// </summary>
public sealed record TurnReportCard
{
  public string Card { get; init; } = "";
  public string NodeId { get; init; } = "";
  public TurnReportDataStatus DataStatus { get; init; }
  public TurnReportEvSummary EvSummary { get; init; }
  public TurnReportEquitySummary EquitySummary { get; init; }
}
