/*
 * Drill configuration change request; adds nothing to the ChangesRequest base.
 */
using Belrirel.Api.Contracts.Sync;

namespace Belrirel.Api.Contracts.Drills;

public class DrillConfigurationChangesRequest : ChangesRequest
{
}
