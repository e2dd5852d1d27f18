/*
 * Holds login credentials, serialized under the lowercase JSON names username and password.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Account;

public class SolvovanLoginRequest
{
    [JsonPropertyName("username")]
    public string Username { get; set; } = null!;

    [JsonPropertyName("password")]
    public string Password { get; set; } = null!;
}
