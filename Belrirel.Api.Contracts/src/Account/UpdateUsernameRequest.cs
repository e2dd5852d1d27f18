/*
 * Request body with the new name; Name stays null if the JSON omits it.
 */
namespace Belrirel.Api.Contracts.Account;

public class UpdateUsernameRequest
{
    public string Name { get; set; } = null!;
}
