using Belrirel.Api.Contracts.Drills.Models;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Coachable per-position response stat summary returned for one preflop trainer game format.
/// </summary>
public class PreflopTrainerStatsResponse
{
    /// <summary>
    /// API-stable game format identifier.
    /// </summary>
    public string GameFormatId { get; set; } = null!;

    /// <summary>
    /// Client-facing game format display name.
    /// </summary>
    public string GameFormatDisplayName { get; set; } = null!;

    /// <summary>
    /// Client-facing short game format display name.
    /// </summary>
    public string GameFormatDisplayNameShort { get; set; } = null!;

    /// <summary>
    /// API-stable registered preflop position identifier.
    /// </summary>
    public string PositionId { get; set; } = null!;

    /// <summary>
    /// Coachable class for the position.
    /// </summary>
    public TrainerPositionClass PositionClass { get; set; }

    /// <summary>
    /// Explicit short responses staying inside this position's typed response family.
    /// </summary>
    public int PreflopMatchAggregate { get; set; }

    /// <summary>
    /// Explicit short responses stepping up one spot broadly.
    /// </summary>
    public int PreflopMatchWider { get; set; }

    /// <summary>
    /// Explicit short responses stepping down one spot broadly.
    /// </summary>
    public int PreflopMatchTighter { get; set; }

    /// <summary>
    /// Explicit short responses stepping within the big blind family.
    /// </summary>
    public int PreflopMatchBbFamily { get; set; }

    /// <summary>
    /// Explicit long responses staying inside this position's typed response family.
    /// </summary>
    public int PreflopMatchAggregateFoldAllInOpenShove { get; set; }

    /// <summary>
    /// Explicit long responses stepping up one spot broadly.
    /// </summary>
    public int PreflopMatchWiderFoldAllInOpenShove { get; set; }

    /// <summary>
    /// Explicit long responses stepping down one spot broadly.
    /// </summary>
    public int PreflopMatchTighterFoldAllInOpenShove { get; set; }

    /// <summary>
    /// Explicit long responses stepping within the big blind family.
    /// </summary>
    public int PreflopMatchBbFamilyFoldAllInOpenShove { get; set; }

    /// <summary>
    /// Incorrect answers where the response kept the cluster sign but stepped up too hard.
    /// </summary>
    public int PreflopMistakeSameSignTooHigh { get; set; }

    /// <summary>
    /// Incorrect answers where the response kept the cluster sign but stepped down too hard.
    /// </summary>
    public int PreflopMistakeSameSignTooLow { get; set; }

    /// <summary>
    /// Incorrect answers where the response crossed the play or fold sign.
    /// </summary>
    public int PreflopMistakeWrongSign { get; set; }

    /// <summary>
    /// Preflop answers that did not match a recorded solver threshold.
    /// </summary>
    public int PreflopConfusions { get; set; }
}
