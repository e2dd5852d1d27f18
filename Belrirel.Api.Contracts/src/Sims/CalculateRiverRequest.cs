/*
 * Request wrapper whose only payload is a river solve description.
 */
using Belrirel.Core.Solving;
using FastEndpoints;

namespace Belrirel.Api.Contracts.Sims;

public record CalculateRiverRequest
{
    /// <summary>
    /// FastEndpoints binds the whole request body to this property.
    /// </summary>
    [FromBody] public RiverSolveInfo RiverSolveInfo { get; set; } = default!;
}
