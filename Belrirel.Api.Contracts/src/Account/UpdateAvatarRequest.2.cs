/*
 * Carries the requested avatar URL, which defaults to an empty string.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateAvatarRequest
{
    public string AvatarUrl { get; set; } = string.Empty;

}
