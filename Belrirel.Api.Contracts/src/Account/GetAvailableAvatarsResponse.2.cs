/*
 * Response body listing the available avatars as strings, starting empty.
 */
namespace Belrirel.Api.Contracts.Account;

public class GetAvailableAvatarsResponse
{
    public List<string> Avatars { get; set; } = [];
}
