using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.Sims.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Request to submit completed drill hands.
/// Requires pre-computed equities from the caller.
/// </summary>
/// <param name="Session">
/// The drill session metadata and hand answers.
/// </param>
/// <param name="IpEquities">
/// IP player frequencies. Validated client-side against platform-resolved ranges.
/// </param>
/// <param name="OopEquities">
/// OOP player frequencies. Validated client-side against platform-resolved ranges.
/// </param>
/// <param name="StoreHandsIfNotAuthenticated">
/// Whether to store hands in database. If false, hands are discarded after validation request.
/// Prevents unauthorized users from storing hands while still allowing analytics.
/// If true, hand will only be stored if user is authenticated.
/// </param>
public sealed record SubmitDrillHandsRequest(
    [property: Required]
    DrillSessionDto Session,
    [property: Required]
    [property: Range(0, 2047)]
    EquityView[] IpEquities,
    [property: Required]
    [property: Range(0, 2047)]
    EquityView[] OopEquities,
    [property: Required]
    [property: Range(0, 2)]
    bool StoreHandsIfNotAuthenticated = false
)
    : RequestBase;
