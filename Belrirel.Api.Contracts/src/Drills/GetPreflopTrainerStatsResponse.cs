using Belrirel.Api.Contracts.Drills.Models;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Preflop trainer response stats grouped by short and tall game formats.
/// </summary>
public class GetPreflopTrainerStatsResponse
{
    /// <summary>
    /// Short-format statistics, ordered by clockwise position clusters.
    /// </summary>
    public List<PreflopTrainerGameFormatGroup> ShortFormats { get; set; } = [];

    /// <summary>
    /// Tall-format statistics, ordered by clockwise position clusters.
    /// </summary>
    public List<PreflopTrainerGameFormatGroup> TallFormats { get; set; } = [];
}
