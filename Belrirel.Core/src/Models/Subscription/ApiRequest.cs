/*
 * Logs one API call by a subscription: time, endpoint, success, and an optional failure reason.
 */
namespace Belrirel.Core.Models.Subscription;
public class ApiRequest
{
    public Guid Id { get; set; }
    public Guid SubscriptionId { get; set; }
    public DateTime CreatedOn { get; set; }
    public string Endpoint { get; set; }
    public bool IsSuccess { get; set; }
    public string? FailureReason { get; set; }
}
