/*
 * Request and response records for changing an account's avatar and username.
 */
namespace Belrirel.Api.Contracts.Account;

public record UpdateAvatarRequest(string AvatarId);

public record UpdateAvatarResponse(bool Success);

public record UpdateUsernameRequest(string Username);

public record UpdateUsernameResponse(bool Success);
