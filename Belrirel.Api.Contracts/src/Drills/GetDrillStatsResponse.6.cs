/*
 * Response wrapper that carries one DrillUserStats value as Stats.
 */
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public record GetDrillStatsResponse(DrillUserStats Stats);
