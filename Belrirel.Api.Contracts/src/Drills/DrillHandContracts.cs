/*
 * Bodies for submitting drill hands and reading one back; the submit request extends
 * SubmitDrillHandPayload with a required client id, and the response returns the server's id.
 */
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

//Save
public class SubmitDrillHandsRequest :  SubmitDrillHandPayload
{
    [Required(ErrorMessage = "Client Id is required.")]
    public Guid? ClientId { get; set; }
}

public class SubmitDrillHandsResponse
{
    public Guid RemoteId { get; set;  }
}


// Getting 

public class GetDrillHandResponse
{
    public DrillHandHistory DrillHandHistory { get; set; } = null!;
}
