using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Results;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// SolveId and Actions are both required. null! only silences nullable warnings, so an unset value
/// stays null and is left out of the request body.
/// </summary>
public sealed class FlopSolveRecalcRequest
{
    public string SolveId { get; set; } = null!;
    public IReadOnlyList<NodeDataActionRef> Actions { get; set; } = null!;
}

/// <summary>
/// Status is a plain string, not an enum, so a value the client does not know still deserializes
/// without error.
/// </summary>
public sealed class FlopSolveRecalcJob
{
    public string JobId { get; set; } = null!;
    public string SolveId { get; set; } = null!;
    public string NodeKey { get; set; } = null!;
    public string Status { get; set; } = null!;
    public string? Error { get; set; }
}

// Request DTO (POST /flop-solve)
// Mirrors SubmitFlopSolveRequest from Belrirel.Api.Models.

public sealed class SubmitFlopSolveRequest
{
    public string BoardInputType { get; set; } = null!;
    public string BoardInput { get; set; } = null!;
    /// <summary>
    /// The flat members are views of this object, not copies. Under the context's web defaults each
    /// value is therefore written twice, once under "config" and once at top level, both camelCase.
    /// Null values are left out in both places. Reads match names without regard to case.
    /// </summary>
    public FlopSolveConfig Config { get; set; } = null!;

    /// <summary>
    /// Every flat member below reads and writes straight through Config, so Config must be assigned
    /// first, or any access throws NullReferenceException. System.Text.Json applies properties in
    /// the order they appear in the payload, so a top-level field that comes before "config" also
    /// meets a null Config.
    /// </summary>
    public string OopHandShort
    {
        get => Config.OopHandShort;
        set => Config.OopHandShort = value;
    }

    public string IpHandShort
    {
        get => Config.IpHandShort;
        set => Config.IpHandShort = value;
    }

    public string OopRangeString
    {
        get => Config.OopRangeString;
        set => Config.OopRangeString = value;
    }

    public string IpRangeString
    {
        get => Config.IpRangeString;
        set => Config.IpRangeString = value;
    }

    public string OopRangeLabel
    {
        get => Config.OopRangeLabel;
        set => Config.OopRangeLabel = value;
    }

    public string IpRangeLabel
    {
        get => Config.IpRangeLabel;
        set => Config.IpRangeLabel = value;
    }

    public string Accuracy
    {
        get => Config.Accuracy;
        set => Config.Accuracy = value;
    }

    public double MaxIterations
    {
        get => Config.MaxIterations;
        set => Config.MaxIterations = value;
    }

    public double AllinThreshold
    {
        get => Config.AllinThreshold;
        set => Config.AllinThreshold = value;
    }

    /// <summary>
    /// Null means a random deal and is omitted from the JSON rather than sent as null. A set value
    /// is a card index 0–51.
    /// </summary>
    public System.Nullable<int> DealFlopCard
    {
        get => Config.DealFlopCard;
        set => Config.DealFlopCard = value;
    }

    public System.Nullable<int> DealTurnCard
    {
        get => Config.DealTurnCard;
        set => Config.DealTurnCard = value;
    }

    public System.Nullable<int> DealRiverCard
    {
        get => Config.DealRiverCard;
        set => Config.DealRiverCard = value;
    }

    public System.Nullable<int> DevDealOopCard1
    {
        get => Config.DevDealOopCard1;
        set => Config.DevDealOopCard1 = value;
    }

    public System.Nullable<int> DevDealOopCard2
    {
        get => Config.DevDealOopCard2;
        set => Config.DevDealOopCard2 = value;
    }

    public System.Nullable<int> DevDealIpCard1
    {
        get => Config.DevDealIpCard1;
        set => Config.DevDealIpCard1 = value;
    }

    public System.Nullable<int> DevDealIpCard2
    {
        get => Config.DevDealIpCard2;
        set => Config.DevDealIpCard2 = value;
    }

    public System.Nullable<int> DevDealFlopCard1
    {
        get => Config.DevDealFlopCard1;
        set => Config.DevDealFlopCard1 = value;
    }

    public System.Nullable<int> DevDealFlopCard2
    {
        get => Config.DevDealFlopCard2;
        set => Config.DevDealFlopCard2 = value;
    }

    public System.Nullable<int> DevDealFlopCard3
    {
        get => Config.DevDealFlopCard3;
        set => Config.DevDealFlopCard3 = value;
    }

    public System.Nullable<int> DevDealTurnCard
    {
        get => Config.DevDealTurnCard;
        set => Config.DevDealTurnCard = value;
    }

    public System.Nullable<int> DevDealRiverCard
    {
        get => Config.DevDealRiverCard;
        set => Config.DevDealRiverCard = value;
    }

    public System.Nullable<int> BoardTexture
    {
        get => Config.BoardTexture;
        set => Config.BoardTexture = value;
    }

    /// <summary>
    /// Only GameTreeOpenwalk through GameTreeDeleteNodes have top-level forwarders. The other nine
    /// Game Tree fields exist only on Config and reach the API nested there.
    /// </summary>
    public System.Nullable<int> GameTreeOpenwalk
    {
        get => Config.GameTreeOpenwalk;
        set => Config.GameTreeOpenwalk = value;
    }

    public System.Nullable<int> GameTreeAccuracy
    {
        get => Config.GameTreeAccuracy;
        set => Config.GameTreeAccuracy = value;
    }

    public System.Nullable<int> GameTreeOopStrat
    {
        get => Config.GameTreeOopStrat;
        set => Config.GameTreeOopStrat = value;
    }

    public System.Nullable<int> GameTreeIpStrat
    {
        get => Config.GameTreeIpStrat;
        set => Config.GameTreeIpStrat = value;
    }

    public System.Nullable<int> GameTreeThreadCount
    {
        get => Config.GameTreeThreadCount;
        set => Config.GameTreeThreadCount = value;
    }

    public System.Nullable<int> GameTreeDeleteNodes
    {
        get => Config.GameTreeDeleteNodes;
        set => Config.GameTreeDeleteNodes = value;
    }

    /// <summary>
    /// Returns Config's array as is, so it is null when no overrides were set, and the key is then
    /// omitted from the JSON.
    /// </summary>
    public BetSizingNodeOverride[] BetSizingOverrides
    {
        get => Config.BetSizingOverrides;
        set => Config.BetSizingOverrides = value;
    }
}

// Full effective solver configuration (request echo + response echo)
// Mirrors FlopSolveConfig from Belrirel.Api.Models.

public sealed class FlopSolveConfig
{
    /// <summary>
    /// Shared by the submit request and the solve view, so a change here alters both the outgoing
    /// body and how responses are read. The null! initializers only quiet nullable checks: an unset
    /// string stays null and is dropped on write.
    /// </summary>
    public string OopHandShort { get; set; } = null!;
    public string IpHandShort { get; set; } = null!;
    public string OopRangeString { get; set; } = null!;
    public string IpRangeString { get; set; } = null!;
    public string OopRangeLabel { get; set; } = null!;
    public string IpRangeLabel { get; set; } = null!;
    public string Accuracy { get; set; } = null!;
    public double MaxIterations { get; set; }
    public double AllinThreshold { get; set; }

    /// <summary>Card index 0–51 pinned for the flop deal, or null for a random deal.</summary>
    public System.Nullable<int> DealFlopCard { get; set; }

    /// <summary>
    /// Card index 0–51 pinned for the turn deal (same pool as the flop, so all
    /// three cards are distinct), or null for a random turn. Has no effect on a
    /// river-only (5-card board) solve.
    /// </summary>
    public System.Nullable<int> DealTurnCard { get; set; }

    /// <summary>
    /// Card index 0–51 pinned for the river deal (same distinct pool as the flop
    /// and turn), or null for a random river. Has no effect on a turn-only
    /// (4-card board) solve.
    /// </summary>
    public System.Nullable<int> DealRiverCard { get; set; }

    /// <summary>
    /// Dev-only: pins OOP's hole cards (both indices required, distinct from each
    /// other). Matches FlopSolveConfig.cs in Belrirel.Api.Models.
    /// </summary>
    public System.Nullable<int> DevDealOopCard1 { get; set; }

    public System.Nullable<int> DevDealOopCard2 { get; set; }

    /// <summary>Dev-only: pins IP's hole cards. See <see cref="DevDealOopCard1"/>.</summary>
    public System.Nullable<int> DevDealIpCard1 { get; set; }

    public System.Nullable<int> DevDealIpCard2 { get; set; }

    /// <summary>Dev-only: pins the flop board cards. Overrides <see cref="DealFlopCard"/>.</summary>
    public System.Nullable<int> DevDealFlopCard1 { get; set; }

    public System.Nullable<int> DevDealFlopCard2 { get; set; }

    public System.Nullable<int> DevDealFlopCard3 { get; set; }

    /// <summary>Dev-only: pins the turn card. Overrides <see cref="DealTurnCard"/>.</summary>
    public System.Nullable<int> DevDealTurnCard { get; set; }

    /// <summary>Dev-only: pins the river card. Overrides <see cref="DealRiverCard"/>.</summary>
    public System.Nullable<int> DevDealRiverCard { get; set; }

    /// <summary>
    /// Dev-only: explicit 13-digit board-texture control (see the gateway's
    /// BoardTextureService). When set (valid), derives the flop so the texture lands
    /// exactly as chosen; flop range always wins, an explicit flop card still pins an
    /// exception. Null leaves the current texture behavior untouched.
    /// </summary>
    public System.Nullable<int> BoardTexture { get; set; }

    /// <summary>
    /// Dev-only: "Game Tree Editor" advanced output controls (the settings the
    /// solver normally hardcodes; see SolverConfigService &amp; the WASM wrapper's
    /// node_payload.cpp). All nullable -- null leaves that solver setting at its
    /// hardcoded default. Mirrors the same 15 fields as FlopSolveConfig in
    /// Belrirel.Api.Models exactly so this request round-trips to the API verbatim.
    /// </summary>
    public System.Nullable<int> GameTreeOpenwalk { get; set; }

    public System.Nullable<int> GameTreeAccuracy { get; set; }

    public System.Nullable<int> GameTreeOopStrat { get; set; }

    public System.Nullable<int> GameTreeIpStrat { get; set; }

    public System.Nullable<int> GameTreeThreadCount { get; set; }

    public System.Nullable<int> GameTreeDeleteNodes { get; set; }

    public System.Nullable<int> GameTreeTargetDepth { get; set; }

    public System.Nullable<int> GameTreeMaxChildNodes { get; set; }

    public System.Nullable<int> GameTreePrintRange { get; set; }

    public System.Nullable<int> GameTreePrintInChipEvs { get; set; }

    public System.Nullable<int> GameTreePrintSubgametree { get; set; }

    public System.Nullable<int> GameTreeCompressionTolerance { get; set; }

    public System.Nullable<int> GameTreeStrat64Dp { get; set; }

    public System.Nullable<int> GameTreeIpRiverSameStratAge { get; set; }

    public System.Nullable<int> GameTreePerformanceMode { get; set; }

    /// <summary>
    /// Dev-only: variable bet sizing overrides. Null/empty = every postflop
    /// decision node uses _defaultBets (or its single-size shortcut toggles).
    /// Same opt-in shape as FlopSolveConfig.cs in Belrirel.Api.Models.
    /// </summary>
    public BetSizingNodeOverride[]? BetSizingOverrides { get; set; }
}

// Per-decision-node bet-size override for one street.
// Mirrors BetSizingNodeOverride from Belrirel.Api.Models exactly.

public sealed class BetSizingNodeOverride
{
    /// <summary>13-digit range hash this override applies to.</summary>
    public string RangeHash { get; set; } = null!;

    /// <summary>"flop" | "turn" | "river".</summary>
    public string Street { get; set; } = null!;

    /// <summary>
    /// Signed action-history location, e.g. "r30.5" — the raise node exactly
    /// as the solver records it in history (its first-ever decision is "r0").
    /// Matching is case-insensitive; a stale key simply never matches.
    /// </summary>
    public string NodeKey { get; set; } = null!;

    /// <summary>1–3 pot-size percentages (each 1–500); empty/null = use defaults.</summary>
    public double[]? Sizes { get; set; }
}

// Request DTO (PATCH /flop-solve/{id})
// Mirrors UpdateFlopSolveRequest from Belrirel.Api.Models.

public sealed class UpdateFlopSolveRequest
{
    /// <summary>
    /// Both optional. Nulls are omitted on write, so a null member is simply absent from the PATCH
    /// body.
    /// </summary>
    public string? Label { get; set; }

    public string? ManualBoardOverride { get; set; }
}

// Response DTO
// Mirrors FlopSolveView from Belrirel.Api.Models.

public sealed class FlopSolveView
{
    /// <summary>
    /// Every flat member below forwards to Config, so a response without "config", or one whose
    /// flat fields come before it, throws while being read. When both the nested and the flat copy
    /// of a value are present, they write the same Config field, and whichever is applied last
    /// wins.
    /// </summary>
    public string Id { get; set; } = null!;
    public string UploadedFileId { get; set; } = null!;
    public string BoardInputType { get; set; } = null!;
    public string BoardInput { get; set; } = null!;
    public string ResolvedFlopHand { get; set; } = null!;
    public string TriggeredCombos { get; set; } = null!;
    public string ResolutionMode { get; set; } = null!;
    /// <summary>
    /// A plain string, so new status values from the API deserialize without error and must be
    /// handled by whoever compares them.
    /// </summary>
    public string Status { get; set; } = null!;
    public string? SimulationFile { get; set; }
    public string? ErrorMessage { get; set; }
    public DateTimeOffset CreatedAt { get; set; }
    public DateTimeOffset? CompletedAt { get; set; }
    /// <summary>
    /// Non-nullable by declaration, but a response lacking "label" leaves it null, since null! sets
    /// no value.
    /// </summary>
    public string Label { get; set; } = null!;
    public bool IsVerified { get; set; }
    public string Source { get; set; } = null!;
    public FlopSolveConfig Config { get; set; } = null!;

    public string OopHandShort
    {
        get => Config.OopHandShort;
        set => Config.OopHandShort = value;
    }

    public string IpHandShort
    {
        get => Config.IpHandShort;
        set => Config.IpHandShort = value;
    }

    public string OopRangeString
    {
        get => Config.OopRangeString;
        set => Config.OopRangeString = value;
    }

    public string IpRangeString
    {
        get => Config.IpRangeString;
        set => Config.IpRangeString = value;
    }

    public string OopRangeLabel
    {
        get => Config.OopRangeLabel;
        set => Config.OopRangeLabel = value;
    }

    public string IpRangeLabel
    {
        get => Config.IpRangeLabel;
        set => Config.IpRangeLabel = value;
    }

    public string Accuracy
    {
        get => Config.Accuracy;
        set => Config.Accuracy = value;
    }

    public double MaxIterations
    {
        get => Config.MaxIterations;
        set => Config.MaxIterations = value;
    }

    public double AllinThreshold
    {
        get => Config.AllinThreshold;
        set => Config.AllinThreshold = value;
    }

    public System.Nullable<int> DealFlopCard
    {
        get => Config.DealFlopCard;
        set => Config.DealFlopCard = value;
    }

    public System.Nullable<int> DealTurnCard
    {
        get => Config.DealTurnCard;
        set => Config.DealTurnCard = value;
    }

    public System.Nullable<int> DealRiverCard
    {
        get => Config.DealRiverCard;
        set => Config.DealRiverCard = value;
    }

    public System.Nullable<int> DevDealOopCard1
    {
        get => Config.DevDealOopCard1;
        set => Config.DevDealOopCard1 = value;
    }

    public System.Nullable<int> DevDealOopCard2
    {
        get => Config.DevDealOopCard2;
        set => Config.DevDealOopCard2 = value;
    }

    public System.Nullable<int> DevDealIpCard1
    {
        get => Config.DevDealIpCard1;
        set => Config.DevDealIpCard1 = value;
    }

    public System.Nullable<int> DevDealIpCard2
    {
        get => Config.DevDealIpCard2;
        set => Config.DevDealIpCard2 = value;
    }

    public System.Nullable<int> DevDealFlopCard1
    {
        get => Config.DevDealFlopCard1;
        set => Config.DevDealFlopCard1 = value;
    }

    public System.Nullable<int> DevDealFlopCard2
    {
        get => Config.DevDealFlopCard2;
        set => Config.DevDealFlopCard2 = value;
    }

    public System.Nullable<int> DevDealFlopCard3
    {
        get => Config.DevDealFlopCard3;
        set => Config.DevDealFlopCard3 = value;
    }

    public System.Nullable<int> DevDealTurnCard
    {
        get => Config.DevDealTurnCard;
        set => Config.DevDealTurnCard = value;
    }

    public System.Nullable<int> DevDealRiverCard
    {
        get => Config.DevDealRiverCard;
        set => Config.DevDealRiverCard = value;
    }

    /// <summary>
    /// TableState through TextureCaseCode live on the view itself and are not part of Config, so
    /// they have no nested copy.
    /// </summary>
    public TableStateView TableState { get; set; } = null!;
    public ResultView? ResultRef { get; set; }
    public Errors.Error? ResultError { get; set; }
    public string? ManualBoardOverride { get; set; }
    public string? StoragePath { get; set; }
    public string? TextureCaseCode { get; set; }
    public System.Nullable<int> BoardTexture
    {
        get => Config.BoardTexture;
        set => Config.BoardTexture = value;
    }

    public System.Nullable<int> GameTreeOpenwalk
    {
        get => Config.GameTreeOpenwalk;
        set => Config.GameTreeOpenwalk = value;
    }

    public System.Nullable<int> GameTreeAccuracy
    {
        get => Config.GameTreeAccuracy;
        set => Config.GameTreeAccuracy = value;
    }

    public System.Nullable<int> GameTreeOopStrat
    {
        get => Config.GameTreeOopStrat;
        set => Config.GameTreeOopStrat = value;
    }

    public System.Nullable<int> GameTreeIpStrat
    {
        get => Config.GameTreeIpStrat;
        set => Config.GameTreeIpStrat = value;
    }

    public System.Nullable<int> GameTreeThreadCount
    {
        get => Config.GameTreeThreadCount;
        set => Config.GameTreeThreadCount = value;
    }

    public System.Nullable<int> GameTreeDeleteNodes
    {
        get => Config.GameTreeDeleteNodes;
        set => Config.GameTreeDeleteNodes = value;
    }

    /// <summary>
    /// Returns Config's array unchanged, so it is null when the solve carried no overrides.
    /// </summary>
    public BetSizingNodeOverride[] BetSizingOverrides
    {
        get => Config.BetSizingOverrides;
        set => Config.BetSizingOverrides = value;
    }
}

public sealed class ActionOptionView
{
    public int Id { get; set; }
    public string Text { get; set; } = null!;
    public string Player { get; set; } = null!;
    /// <summary>
    /// Under the context's web defaults these float fields also accept numbers sent as JSON
    /// strings, e.g. "1.5".
    /// </summary>
    public float Laggard { get; set; }
    public float Equity { get; set; }
    public float EvBb { get; set; }
    public float Ev { get; set; }
    public float Frequency { get; set; }
    public bool IsRecommended { get; set; }
    public bool IsActing { get; set; }
}

public sealed class EvSummaryView
{
    public float OopEv { get; set; }
    public float IpEv { get; set; }
    public float OopEquity { get; set; }
    public float IpEquity { get; set; }
}

/// <summary>
/// One solver decision node — what GET /flop-solve/{id}/nodes/* returns.
/// Mirrors SolverNodeResponse from Belrirel.Api.Models.
/// </summary>
public sealed class SolverNodeResponse
{
    /// <summary>
    /// Node and DataStatus are expected on every response. Every other member is nullable and may
    /// be absent, so each must be checked before use.
    /// </summary>
    public SolverNodeView Node { get; set; } = null!;
    public string DataStatus { get; set; } = null!;
    public TableStateView? Table { get; set; }
    public IReadOnlyList<ActionOptionView>? Actions { get; set; }
    public NodeNavigationView? Navigation { get; set; }
    public EvSummaryView? EvSummary { get; set; }
    public SolverNodeData? ActingData { get; set; }
    /// <summary>
    /// Null when the response carries no delay.
    /// </summary>
    public int? PollAfterMs { get; set; }
    public LiveNodeView? Live { get; set; }
}

/// <summary>
/// Live-matrix fields of a node response — mirrors LiveNodeView from Belrirel.Api.Models.
/// </summary>
public sealed class LiveNodeView
{
    /// <summary>
    /// Every member is nullable, so any of them may be missing from a given response.
    /// </summary>
    public string? SimId { get; set; }
    public string? EvIndex { get; set; }
    public string? EvBlob { get; set; }
    public string? NodeUtilVector { get; set; }
    public string? OopHand { get; set; }
    public string? IpHand { get; set; }
    public int? OopHandIndex { get; set; }
    public int? IpHandIndex { get; set; }
}

/// <summary>
/// What the acting player is deciding at the current node, when that node is a
/// decision node. Mirrors SolverNodeData from Belrirel.Api.Models.
/// </summary>
public sealed class SolverNodeData
{
    /// <summary>
    /// Nullable here, unlike SolverNodeResponse.DataStatus, so it may be absent even when
    /// ActingData is present.
    /// </summary>
    public string? DataStatus { get; set; }
    public IReadOnlyList<NodeDataActionRef>? Actions { get; set; }
    public IReadOnlyList<float>? Weights { get; set; }
    /// <summary>
    /// Nested lists whose inner lengths this type does not fix, so consumers should not assume a
    /// rectangular shape without checking.
    /// </summary>
    public IReadOnlyList<IReadOnlyList<float>>? Frequencies { get; set; }
    public IReadOnlyList<IReadOnlyList<float>>? EvsBb { get; set; }
    public IReadOnlyList<float>? PlayerEvsBb { get; set; }
    public IReadOnlyList<float>? Equities { get; set; }
}

// Other types

/// <summary>
/// Serialization context for FlopSolveService. Needed because AOT trims
/// reflection-based internal converters.
/// </summary>
[JsonSourceGenerationOptions(JsonSerializerDefaults.Web,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(SubmitFlopSolveRequest))]
[JsonSerializable(typeof(FlopSolveConfig))]
[JsonSerializable(typeof(UpdateFlopSolveRequest))]
[JsonSerializable(typeof(FlopSolveView))]
[JsonSerializable(typeof(FlopSolveListResponse))]
[JsonSerializable(typeof(FlopSolveProblem))]
[JsonSerializable(typeof(SolverNodeResponse))]
[JsonSerializable(typeof(SolverNodeData))]
[JsonSerializable(typeof(FlopSolveRecalcRequest))]
[JsonSerializable(typeof(FlopSolveRecalcJob))]
internal partial class FlopSolveJsonContext : JsonSerializerContext;
