/*
 * Request to recalculate the sim named by SimId, with the same spot inputs as a job definition,
 * plus a response that wraps a collection of sim libraries.
 */
using Belrirel.Core.Sims.Models;

namespace Belrirel.Api.Contracts.Sims;

public record RecalcRequest
{
    public Guid SimId { get; init; }
    public string Board { get; init; } = "";
    public float[] IpRange { get; init; } = [];
    public float[] OopRange { get; init; } = [];
    public float EffectiveStack { get; init; }
    public float StartingPot { get; init; }
    public bool IsFirstBetADonk { get; init; }
    public List<RecalcBettingConfigurationDto> BettingConfigurations { get; init; } = [];
    /// <summary>
    /// This defaults to 0, whereas the matching job definition field defaults to 12.
    /// </summary>
    public float MinPercentBetSizeDiff { get; init; }
}

public record SimLibrariesResponse(ICollection<SimLibrary> Items);
