/*
 * Result of an avatar update: the URL, possibly null, and the update time.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateAvatarResponse
{
    public string? AvatarUrl { get; set; }
    public DateTime UpdatedOn { get; set; }
}
