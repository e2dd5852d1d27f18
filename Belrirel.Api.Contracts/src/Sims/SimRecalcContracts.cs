using System.Text.Json.Serialization;
using Belrirel.Api.Contracts.Sims.Models;

namespace Belrirel.Api.Contracts.Sims;

/// <summary>
/// Request body for POST /sims-management/sims/{simId}/recalc. SIM_GAMES §4.1/§4.2.
/// </summary>
public class RecalcRequest
{
    /// <summary>
    /// Nullable, so omitting targetHands stays distinct from sending zero.
    /// </summary>
    [JsonPropertyName("targetHands")]
    public int? TargetHands { get; set; }

    /// <summary>
    /// Non-nullable enum, so an omitted mode deserializes as the enum's default value.
    /// </summary>
    [JsonPropertyName("mode")]
    public RecalcMode Mode { get; set; }
}

/// <summary>
/// Server-Sent Event payload streamed back from POST /sims-management/sims/{simId}/recalc.
/// SIM_GAMES §4.2.
/// </summary>
public class RecalcProgressEvent
{
    [JsonPropertyName("handsSimulated")]
    public int HandsSimulated { get; set; }

    [JsonPropertyName("targetHands")]
    public int? TargetHands { get; set; }

    [JsonPropertyName("elapsedMs")]
    public long ElapsedMs { get; set; }
}
