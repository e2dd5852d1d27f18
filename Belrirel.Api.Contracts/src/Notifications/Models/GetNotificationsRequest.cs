/*
 * Paged notification query: PageSize validated to 1–100 (default 20), Page defaulting to 0,
 * nullable Seen defaulting to false.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Notifications.Models;

public class GetNotificationsRequest
{
    [Range( 1, 100 )]
    public int PageSize { get; set; } = 20;
    public int Page { get; set; } = 0;
    public bool? Seen { get; set; } = false;
}
