/*
 * Request and response bodies for a username change, with the update time returned.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateUsernameRequest
{
    public string? Username { get; set; }
}

public class UpdateUsernameResponse
{
    public string Username { get; set; } = string.Empty;
    public DateTime UpdatedAt { get; set; }
}
