namespace Belrirel.Api.Contracts.Sims;

/// <summary>
/// Spot thresholds for a recalculation. The properties are init-only, so a value is fixed after
/// construction and can change only through with-copies. Any field absent from the JSON keeps its
/// C# default: 0 for every number, and RuleMode its initializer below.
/// </summary>
public sealed record RecalcSpotConfigurationDto
{
	public float OopLeadMinConditionMinFrequency { get; init; }

	public float OopLeadMinConditionMaxFrequency { get; init; }

    public float OopLeadMinConditionEquityRealization { get; init; }

    /// <summary>
    /// An omitted ruleMode keeps this default. The mode is a plain string, not an enum, so any
    /// value deserializes without validation here.
    /// </summary>
    public string RuleMode { get; init; } = "GtoBrillianceLevel3";

    public float OopCheckBackConditionUpdatedMinFrequency { get; init; }

    public float OopCheckBackConditionMinRangeAdvantage { get; init; }

    public float IpMinCheckRangeFrequencyWhenOopIsCheckingMoreThanXPercent { get; init; }

    public float OopMinCheckRangeFrequencyWhenOopIsCheckingLessThanXPercent { get; init; }

    /// <summary>
    /// This is an int, unlike the neighbouring float fields. A fractional JSON number here fails
    /// deserialization rather than being rounded.
    /// </summary>
    public int AntiManiacMinCallRatePercent { get; init; }

    public float AntiManiacAlligatorFilterThreshold { get; init; }

    public float OverbetCapPercent { get; init; }
}

/// <summary>
/// Recalc trigger policy. Sent as a flat block alongside the strategy-input fields on
/// <see cref="ModernPostflopSimRequest"/>. See <c>POLICY_PENDING.md</c> for shape rationale.
///
/// Semantics (per direction):
/// 1. Candidate iff (in <c>[SprRangeStart, SprRangeEnd]</c>)
///    <b>AND (</b>(stack% ≥ <c>AllinThresholdStartingStack</c>) <b>OR</b>
///                (committed% ≥ <c>AllinThresholdCurrentStack</c>) <b>OR</b> (street is in the IP-add-allin flag set)<b>)</b>.
///    The current-pot threshold captures net action — every prior IP bet+call adds.
///    IP allin-add is decoupled from both thresholds via <c>IpAddAllin&lt;Street&gt;</c>: set
///    them on shallow-SPR flops where pot ≈ stack makes current-pot triggers redundant with
///    currentStack and one rescue per hand is enough. Typical <c>IpAddAllin*</c> values are
///    true on flop, false on turn/river — firing on every board card stacks capacity at one
///    solve with diminishing returns.
/// 2. Rank by <c>|currentPotPct * 0.0001 − potAtDecisionInCurrentConfig|</c>.
///    Current pot is the stronger axis (across-hand convergence); deterministic tie-break
///    on stack pct for the matched-table case.
/// 3. Side effects:
///    - <b>IP candidate selected → OOP also recalcs</b>. We rebuild OOP's betting tree as
///      already-checked-and-facing-IP-bet — equity loss when IP later allins is a direct
///      subset of OOP board clustering.
///    - <b>OOP candidate selected → trigger only fires on bets</b>. If IP picked check,
///      OOP keeps its pre-decision strategy; no rescue is attempted. IP candidates always
///      fire. When bet-sizing is enabled, the recalc stays narrow: OOP candidates still
///      ignore check decisions, and bet-sized IP candidates re-root top-level to the actual
///      bet decision instead of pairing with OOP.
/// </summary>
public sealed record RecalcBettingConfigurationDto
{
	// --- Detection thresholds (shared baseline) ---

	/// <summary>
	/// Inclusive lower bound on SPR. <c>0f</c> = no floor.
	/// </summary>
	public float SprRangeStart { get; init; }

	/// <summary>
	/// Inclusive upper bound on SPR. <c>+inf</c> = no ceiling.
	/// </summary>
	public float SprRangeEnd { get; init; }

	/// <summary>
	/// Candidate iff <c>allinStackPercent &gt;= this</c>. Does not include the
	/// current-pot term — see <see cref="AllinThresholdCurrentStack"/> for that.
	/// </summary>
	public float AllinThresholdStartingStack { get; init; }
	
	/// <summary>
	/// Candidate iff <c>committedPercent &gt;= this</c>. Orthogonal to
	/// <see cref="AllinThresholdStartingStack"/> — net action is implied (no nets → no
	/// committed pot → can't reach a high value).
	/// </summary>
	public float AllinThresholdCurrentStack { get; init; }

	public float AddAllinIfLessThanPercentOfPot { get; init; }

    public bool IpAddAllinFlop { get; init; }

    public bool IpAddAllinTurn { get; init; }

    public bool IpAddAllinRiver { get; init; }

    public bool OopAddAllinFlop { get; init; }

    public bool OopAddAllinTurn { get; init; }

    public bool OopAddAllinRiver { get; init; }

    // --- Optional per-street bet-size overrides ---
    //
    // Convention: EMPTY LIST = DISABLED (the default; callers ignore bet-sizing and pair-only).
    // A non-empty list activates the feature: the prologue tries each fraction in order and
    // uses the first one that satisfies caps + pot-grow ≥ 1.005. If none fit, the solve falls
    // back to the standard single-responder resolve. Semantic identical across bet and raise.
    // Modeled as `List<string>` (not `string[]`) because OpenAPI 3.1 spec lint disallows
    // readOnly arrays — JSON-wise the shape is identical.

    public List<string> IpFlopBetSizes { get; init; } = [];

    /// <summary>
    /// These lists are mutable even though the properties are init-only. A with-copy shares the
    /// same list instances, so adding to one copy's list changes the other's.
    /// </summary>
    public List<string> IpFlopRaiseSizes { get; init; } = [];

    public List<string> IpTurnBetSizes { get; init; } = [];

    public List<string> IpTurnRaiseSizes { get; init; } = [];

    public List<string> IpRiverBetSizes { get; init; } = [];

    public List<string> IpRiverRaiseSizes { get; init; } = [];

    public List<string> OopFlopBetSizes { get; init; } = [];

    public List<string> OopFlopRaiseSizes { get; init; } = [];

    /// <summary>
    /// Donk lists exist only on the OOP side; IP has bet and raise lists alone.
    /// </summary>
    public List<string> OopFlopDonkSizes { get; init; } = [];

    public List<string> OopTurnBetSizes { get; init; } = [];

    public List<string> OopTurnRaiseSizes { get; init; } = [];

    public List<string> OopTurnDonkSizes { get; init; } = [];

    public List<string> OopRiverBetSizes { get; init; } = [];

    public List<string> OopRiverRaiseSizes { get; init; } = [];

    public List<string> OopRiverDonkSizes { get; init; } = [];

    // --- Optional per-street betting caps ---
    //
    // Convention: 0 = no cap (default). Number of bets/raises beyond which the solve falls
    // back to the standard single-responder. Pine-style `BettingCapFlop=2` means after two
    // postflop bets on the flop no further bet exists at the flop node, forcing fold/call
    // as the only next-tree-walk continuation.
    public int BettingCapFlop { get; init; }

    /// <summary>
    /// Same convention as BettingCapFlop: 0 means no cap, and each street's cap is set
    /// independently.
    /// </summary>
    public int BettingCapTurn { get; init; }

    public int BettingCapRiver { get; init; }
}
