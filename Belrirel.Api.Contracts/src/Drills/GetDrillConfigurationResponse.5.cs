/*
 * Wraps a single DrillConfigurationDto as the response record's only member.
 */
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public record GetDrillConfigurationResponse(DrillConfigurationDto Configuration);
