/*
 * Job description for a solver recalculation: the board, range arrays for each position, stack,
 * pot and bet configurations, plus solver settings that have defaults when they are not set.
 */
namespace Belrirel.Api.Contracts.Sims;

public record RecalcJobDefinition
{
    /// <summary>
    /// String and array members start empty rather than null.
    /// </summary>
    public string JobId { get; init; } = "";
    public string Board { get; init; } = "";
    public float[] IpRange { get; init; } = [];
    public float[] OopRange { get; init; } = [];
    public float EffectiveStack { get; init; }
    public float StartingPot { get; init; }
    public bool IsFirstBetADonk { get; init; }
    public List<RecalcBettingConfigurationDto> BettingConfigurations { get; init; } = [];

    // Solver Parameters
    public float Accuracy { get; init; } = 0.5f;
    public float GoSeconds { get; init; } = -1;
    public float MinPercentBetSizeDiff { get; init; } = 12;
    public float MinBetInChips { get; init; }
    public float RakePercent { get; init; }
    public float RakeCap { get; init; }
}
