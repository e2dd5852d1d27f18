/*
 * Reply to a create call: the new id and its two timestamps.
 */
using System;

namespace Belrirel.Api.Contracts.Drills;

public record CreateDrillConfigurationResponse( Guid Id, DateTime CreatedOn, DateTime UpdatedOn );
