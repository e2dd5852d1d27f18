/*
 * Request body holding the new avatar value; it stays an empty string when the JSON omits it.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateAvatarRequest
{
    public string Avatar { get; set; } = string.Empty;
}
