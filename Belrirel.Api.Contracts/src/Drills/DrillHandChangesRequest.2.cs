/*
 * Drill hand change requests get their own type, taking all members from ChangesRequest unchanged.
 */
using FastEndpoints;
using Belrirel.Api.Contracts.Sync;

namespace Belrirel.Api.Contracts.Drills;

public class DrillHandChangesRequest : ChangesRequest
{
}
