/*
 * Request carrying the new avatar URL, an empty string if not supplied.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateAvatarRequest
{
    public string AvatarUrl { get; set; } = string.Empty;
}
