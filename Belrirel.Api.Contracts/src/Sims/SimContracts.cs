/*
 * Sim Lab payloads: a library response that maps keys to tree-state rules and lists preflop
 * profile summaries, a recalc request, and the progress events emitted during a recalc. Every
 * recalc setting is nullable, so a request can omit any of them. Baseline and candidate sides are
 * set through parallel fields.
 */
using Belrirel.Core.Model;
using Poker.Solvers.UniversalSolver.Services;

namespace Belrirel.Api.Contracts.Sims;

public class SimLibrariesResponse
{
    public Dictionary<string, TreeStateRule> LibraryData { get; set; } = new();
    public List<Core.Model.PreflopProfileSummary> PreflopProfiles { get; set; } = [];
}

/// <summary>Full configuration Sim Lab baseline + candidate recalc job semantics (recalc-v2).</summary>
public class RecalcRequest
{
    // v2 recalc
    public Core.Drills.FlopFilterOptions? FlopFilterOptions { get; set; }
    /// <summary>
    /// Baseline and candidate each get their own filter, preflop ruleset and TopR and TopO values,
    /// so the two sides can be set independently.
    /// </summary>
    public Core.Drills.FlopFilterOptions? GtoBaselineFilterOptions { get; set; }
    public int? HandsPerConfig { get; set; }
    public string? GameFormatId { get; set; }
    public int? MaxMsPerCompare { get; set; }
    public string? BaselinePreflopRulesetId { get; set; }
    public string? CandidatePreflopRulesetId { get; set; }
    public int? BaselineTopR { get; set; }
    public int? CandidateTopR { get; set; }
    public int? BaselineTopO { get; set; }
    public int? CandidateTopO { get; set; }
    /// <summary>Normalized tuning knobs (0–1).</summary>
    public Dictionary<string, double>? Knobs { get; set; }
}

public sealed class RecalcProgressEvent
{
    /// <summary>
    /// Event kind: started, progress, item_complete or done.
    /// </summary>
    public string? Event { get; set; }
    public int? Loaded { get; set; }
    public int? Scored { get; set; }
    public int? Total { get; set; }
    public string? FlopShaPreview { get; set; }
    public decimal? Cumulative { get; set; }
    public string? ItemAvg { get; set; }
    public string? ItemAvgRaw { get; set; }
    public DateTime? ClientTime { get; set; }
    public string? CardsPreview { get; set; }
    public long? ComputedMsServer { get; set; }
    public IReadOnlyList<string>? RiverMeta { get; set; }
    public ComputeStats? ComputeStats { get; set; }
    /// <summary>
    /// Because the context uses camelCase naming, which lowers only the first letter, this property
    /// serializes as scenariotype rather than scenarioType.
    /// </summary>
    public string? Scenariotype { get; set; }
}
