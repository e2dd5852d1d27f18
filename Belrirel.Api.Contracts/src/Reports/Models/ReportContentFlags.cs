using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports.Models;

/// <summary>
/// Per-section flags from <c>SolverReport.ReportContent</c>. Lets the
/// browser drive which tabs to expose without parsing the proto.
/// </summary>
public record ReportContentFlags
{
    /// <summary>Has per-action actor frequencies.</summary>
    [JsonPropertyName("frequencies")] public bool Frequencies { get; init; }

    /// <summary>Has per-action EVs in play mode.</summary>
    [JsonPropertyName("action_evs")] public bool ActionEvs { get; init; }

    /// <summary>Has non-actor player EV value.</summary>
    [JsonPropertyName("non_actor_ev")] public bool NonActorEv { get; init; }

    /// <summary>Has per-action equity (actor's view).</summary>
    [JsonPropertyName("actor_equity")] public bool ActorEquity { get; init; }

    /// <summary>Has non-actor showdown equity (heads-up only).</summary>
    [JsonPropertyName("non_actor_equity")] public bool NonActorEquity { get; init; }

    /// <summary>Per-category breakdown indicator.</summary>
    [JsonPropertyName("raw")] public int Raw { get; init; }
}
