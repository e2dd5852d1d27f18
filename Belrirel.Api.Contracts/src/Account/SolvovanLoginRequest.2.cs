/*
 * Login request body whose two nullable fields serialize under lowercase JSON names.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Account;

public class SolvovanLoginRequest
{
    [JsonPropertyName("username")]
    public string? Username { get; set; }
    [JsonPropertyName("password")]
    public string? Password { get; set; }
}
