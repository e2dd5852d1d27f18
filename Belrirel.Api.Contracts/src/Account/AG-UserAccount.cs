/*
 * Request and response bodies for changing a user's avatar, sent as a Base64 image, and username;
 * each response returns the resulting value.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Account;

public class UpdateAvatarRequest
{
    public string? Base64Image { get; set; }
}

public class UpdateAvatarResponse
{
    public string AvatarUrl { get; set; } = null!;
}

public class UpdateUsernameRequest
{
    public string NewUsername { get; set; } = null!;
}

public class UpdateUsernameResponse
{
    public string Username { get; set; } = null!;
}
