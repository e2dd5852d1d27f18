/*
 * Returns the username now stored and the time of the update.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateUsernameResponse
{
    public DateTime UpdatedOn { get; set; }
    public string Username { get; set; } = string.Empty;
}
