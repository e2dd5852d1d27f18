/*
 * Carries the avatar choices available to an account; the list starts empty, never null.
 */
namespace Belrirel.Api.Contracts.Account;

public class GetAvailableAvatarsResponse
{
    public List<string> Avatars { get; set; } = [];
}
