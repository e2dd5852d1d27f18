/*
 * Returns the stored avatar URL, which may be null, and the update time.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateAvatarResponse
{
    public string? AvatarUrl { get; set; }
    public DateTime UpdatedOn { get; set; }
}
