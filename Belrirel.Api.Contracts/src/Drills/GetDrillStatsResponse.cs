namespace Belrirel.Api.Contracts.Drills;

// 200 response - returned when stats are retrieved successfully
public sealed record GetDrillStatsResponse
{
  // Overall stats across all hands
  public required DrillStatsSummary OverallStats { get; init; }

  // Map of configuration ID to stats for that configuration
  public required Dictionary<Guid, DrillStatsSummary> StatsByConfiguration { get; init; }
}
