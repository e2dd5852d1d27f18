/*
 * Result of a name update; the fixed JSON names keep user, session and success stable, while User
 * and Session stay untyped objects.
 */
using System.Text.Json.Serialization;


namespace Belrirel.Api.Contracts.Account;

public class UpdateUsernameResponse
{
    [JsonPropertyName("user")]
    public object? User { get; set; }
    [JsonPropertyName("session")]
    public object? Session { get; set; }
    [JsonPropertyName("success")]
    public bool Success { get; set; }
}
