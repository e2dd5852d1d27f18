/*
 * Standings for grids alongside the player's own played grids; each standing has an average score,
 * a player count, bucket counts and per-hand correct percentages.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class TeltetecWebStandingsResponse
{
    public List<TeltetecWebStandingItem> Standings { get; set; } = new();

    public List<TeltetecWebPlayedTeltetec> Played { get; set; } = new();
}

public class TeltetecWebPlayedTeltetec
{
    /// <summary>
    /// May be null for a played entry, unlike TeltetecWebStandingItem.SummaryId.
    /// </summary>
    public string? SummaryId { get; set; }

    public DateOnly PublishDate { get; set; }
    public int Score { get; set; }
}

public class TeltetecWebStandingItem
{
    public string SummaryId { get; set; } = "";
    public int AverageScore { get; set; }
    public int Players { get; set; }
    /// <summary>
    /// Holds plain integer counts; no fixed length is enforced here.
    /// </summary>
    public List<int> Buckets { get; set; } = new();
    public List<TeltetecWebStandingHand> Hands { get; set; } = new();

    /// <summary>
    /// Nullable, unlike the other integer fields here, which default to zero.
    /// </summary>
    public int? PercentBeaten { get; set; }
}

public class TeltetecWebStandingHand
{
    public Guid HandId { get; set; }
    public int Players { get; set; }
    public int PercentCorrect { get; set; }
}
