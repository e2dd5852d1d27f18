/*
 * Carries the requested new username, which defaults to an empty string.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateUsernameRequest
{
    public string NewUsername { get; set; } = string.Empty;
}
