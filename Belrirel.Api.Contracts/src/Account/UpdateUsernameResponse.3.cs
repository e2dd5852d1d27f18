/*
 * Result of a username change: the applied name and when it changed.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateUsernameResponse
{
    public DateTime UpdatedOn { get; set; }
    public string Username { get; set; } = string.Empty;
}
