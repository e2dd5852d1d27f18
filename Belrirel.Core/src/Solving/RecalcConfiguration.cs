namespace Belrirel.Core.Solving;

/// <summary>
/// A stored set of bet sizes for recalculating turns and rivers locally or on demand.
/// </summary>
public class RecalcConfiguration
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    /// <summary>
    /// Bet sizes closer than this share of the pot are merged in the solver's script.
    /// </summary>
    public float SizeMergingThreshold { get; set; }

    public List<UpiBettingConfiguration> BettingConfigurations { get; set; } = [];
}
