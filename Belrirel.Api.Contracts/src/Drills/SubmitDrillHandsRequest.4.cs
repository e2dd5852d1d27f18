/*
 * Wraps a batch of hand submissions, with Hands starting as an empty list.
 */
namespace Belrirel.Api.Contracts.Drills;

public class SubmitDrillHandsRequest
{
    public List<SubmitDrillHandRequest> Hands { get; set; } = [];
}
