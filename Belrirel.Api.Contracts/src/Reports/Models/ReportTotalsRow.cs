using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Reports.Models;

/// <summary>
/// One enumerated matchup's aggregate across turn/river deals at this filter
/// scope — the projection of a drill totals row via the report's result shape.
/// Freqs/equities are mass-weighted across deals. Equity and action EVs are
/// hero-relative (independent of OOP/IP seat mapping).
/// </summary>
public record ReportTotalsRow
{
    /// <summary>
    /// Identifies the enumerated matchup, and the opponent row shares its isomorphism class through
    /// it.
    /// </summary>
    [JsonPropertyName("index")] public ulong Index { get; init; }

    [JsonPropertyName("board")] public string Board { get; init; } = "";

    /// <summary>
    /// Isomorphism weight of this matchup, kept as a byte on the wire.
    /// </summary>
    [JsonPropertyName("iso_weight")] public byte IsoWeight { get; init; }

    /// <summary>
    /// Mass-weighted across deals, in the same order as the node's actions.
    /// </summary>
    [JsonPropertyName("action_freqs")] public List<double> ActionFreqs { get; init; } = new();

    /// <summary>Per-action EVs in chips (hero-keyed; invert for OOP
    /// — the client maps seats). Null when unavailable.</summary>
    [JsonPropertyName("action_evs_chips")]
    public List<double?> ActionEvsChips { get; init; } = new();

    /// <summary>
    /// Chip EVs by seat; null when they cannot be computed.
    /// </summary>
    [JsonPropertyName("ev_oop_chips")] public double? EvOopChips { get; init; }

    [JsonPropertyName("ev_ip_chips")] public double? EvIpChips { get; init; }

    /// <summary>
    /// Equities by seat, mass-weighted across deals; null when unavailable.
    /// </summary>
    [JsonPropertyName("eq_oop")] public double? EqOop { get; init; }

    [JsonPropertyName("eq_ip")] public double? EqIp { get; init; }

    /// <summary>
    /// Reach mass at this node, kept apart from root reach so the client can relate the two.
    /// </summary>
    [JsonPropertyName("reach_mass_oop")] public double ReachMassOop { get; init; }

    [JsonPropertyName("reach_mass_ip")] public double ReachMassIp { get; init; }

    /// <summary>
    /// Reach mass at the root of the tree, before any action narrows the range.
    /// </summary>
    [JsonPropertyName("root_reach_mass_oop")]
    public double RootReachMassOop { get; init; }

    [JsonPropertyName("root_reach_mass_ip")]
    public double RootReachMassIp { get; init; }

    /// <summary>Effective matchup-filter mass actually applied to this row —
    /// breadth over the turn+river deals REACHABLE under the filter (1.0 when
    /// no filters remove mass). This is the mass the displayed freqs/EVs were
    /// computed under, so the client can compute opponent-perspective mass as
    /// MatchupMass × (current combos × #deals ÷ enumerated combos) regardless
    /// of whether that opponent matchup survives the filter.</summary>
    [JsonPropertyName("matchup_mass")] public double MatchupMass { get; init; }

    /// <summary>The opponent's mass for this matchup under the CURRENT filter
    /// (their perspective gets no ×1081 isomorphism weight but shares the
    /// isomorphism class via this index). Equals MatchupMass shifted by the
    /// drill's leaf rebalance; go-through analytics are weighted by
    /// (MatchupMass + OpponentMatchupMass). Null only for older responses.</summary>
    [JsonPropertyName("opponent_matchup_mass")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public double? OpponentMatchupMass { get; init; }
}
