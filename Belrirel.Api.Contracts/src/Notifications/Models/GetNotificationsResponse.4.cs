/*
 * One page of notifications with its paging fields; the list defaults to empty and the counts to
 * zero.
 */
namespace Belrirel.Api.Contracts.Notifications.Models;

public class GetNotificationsResponse
{
    public List<Notification> Notifications { get; set; } = [];
    public int Page { get; set; }
    public int PageSize { get; set; }
    public int PageCount { get; set; }
    public int TotalCount { get; set; }
}
