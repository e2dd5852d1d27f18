/*
 * Returns drill hand histories; unlike the request, this list starts null.
 */
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public class SubmitDrillHandsResponse
{
    public List<DrillHandHistory> DrillHandHistories { get; set; }
}
