using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

// 200 response - returned when the drill hand is found
public sealed record GetDrillHandResponse
{
  // The drill hand history
  public required DrillHandHistory DrillHand { get; init; }
}
