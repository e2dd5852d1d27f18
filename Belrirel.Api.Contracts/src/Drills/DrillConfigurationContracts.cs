/*
 * Request and response bodies for creating, updating and fetching a drill configuration; create
 * and update share the fields of DrillConfigurationPayload, and only create adds a client id.
 */
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

//Creating
public class CreateDrillConfigurationRequest: DrillConfigurationPayload
{
    /// <summary>
    /// Nullable so that an omitted id binds as null and fails the Required check, instead of
    /// becoming Guid.Empty and passing it.
    /// </summary>
    [Required(ErrorMessage = "Client Id is required.")]
    public Guid? ClientId { get; set; }
}

public class CreateDrillConfigurationResponse
{
    public required Guid RemoteId { get; set; }
}

//Updating
public class UpdateDrillConfigurationRequest : DrillConfigurationPayload
{}

public class UpdateDrillConfigurationResponse
{
    public required UpdatedDrillConfiguration UpdatedDrillConfiguration { get; set; }
}

// Getting
public class GetDrillConfigurationResponse
{
    public DrillConfigurationDto? DrillConfiguration { get; set; }
}
