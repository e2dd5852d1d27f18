// Stand-in for the sign-in service (Supabase GoTrue), which can't be had here: password and refresh-token sign-in, user and logout for the accounts of data/accounts.json, with HMAC-signed JWTs
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Belrirel.Api.Contracts.Account.Claims;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Belrirel.Api.Server;

using Results = Microsoft.AspNetCore.Http.Results;

/// <summary>
/// An account of data/accounts.json. AppMetadata is what the access token's app_metadata claim
/// carries (subscription status, source, plan, roles); nothing the program sends changes it.
/// </summary>
public sealed record Account(string Id, string Email, string Password, string? Username, string? Avatar, BelrirelAppMetadata AppMetadata);

/// <summary>data/server.json: the anon key and JWT secret of the sign-in stand-in, and the API's flags.</summary>
public sealed record ServerData(string AnonKey, string JwtSecret, string Environment, int AccessTokenSeconds, Dictionary<string, bool> FeatureFlags);

public sealed class Auth(ServerData server, IReadOnlyList<Account> accounts, Store store)
{
    private readonly SymmetricSecurityKey _key = new(Encoding.UTF8.GetBytes(server.JwtSecret));

    public Account? Find(string? email, string? password)
        => accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase) && a.Password == password
                                        && !store.Read(s => s.DeletedAccounts.Contains(a.Id)));

    public Account? ById(string id) => accounts.FirstOrDefault(a => a.Id == id);

    /// <summary>The user id of a valid, unexpired access token of a live account; null otherwise.</summary>
    public async Task<string?> UserOf(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            return null;
        var result = await new JsonWebTokenHandler().ValidateTokenAsync(header[7..].Trim(), new TokenValidationParameters
        {
            IssuerSigningKey = _key,
            ValidateIssuer = false,
            ValidateAudience = false,
            ClockSkew = TimeSpan.Zero,
        });
        var id = result.IsValid && result.Claims.TryGetValue("sub", out var sub) ? sub as string : null;
        return id is not null && ById(id) is not null && !store.Read(s => s.DeletedAccounts.Contains(id)) ? id : null;
    }

    public void Map(WebApplication app)
    {
        var auth = app.MapGroup("/auth/v1").AddEndpointFilter(async (context, next) =>
            context.HttpContext.Request.Headers["apikey"] == server.AnonKey
                ? await next(context)
                : Results.Json(new { message = "Invalid API key" }, statusCode: 401));

        auth.MapPost("/token", async (HttpRequest request, string grant_type) =>
        {
            var body = await JsonNode.ParseAsync(request.Body);
            switch (grant_type)
            {
                case "password":
                    var account = Find((string?)body?["email"], (string?)body?["password"]);
                    return account is null
                        ? Error(400, "invalid_grant", "Invalid login credentials")
                        : Results.Json(Session(account, request));
                case "refresh_token":
                    var token = (string?)body?["refresh_token"] ?? "";
                    var userId = store.Write(s => s.RefreshTokens.Remove(token, out var id) ? id : null);
                    return userId is null || ById(userId) is not { } owner
                        ? Error(400, "invalid_grant", "Invalid Refresh Token: Refresh Token Not Found")
                        : Results.Json(Session(owner, request));
                default:
                    return Error(400, "unsupported_grant_type", $"Unsupported grant type {grant_type}");
            }
        });

        auth.MapGet("/user", async (HttpRequest request) =>
            await UserOf(request) is { } id ? Results.Json(User(ById(id)!)) : Error(401, "bad_jwt", "invalid JWT"));

        auth.MapPost("/logout", async (HttpRequest request) =>
        {
            if (await UserOf(request) is not { } id)
                return Error(401, "bad_jwt", "invalid JWT");
            store.Write(s => s.RefreshTokens.Where(t => t.Value == id).Select(t => t.Key).ToList().ForEach(t => s.RefreshTokens.Remove(t)));
            return Results.NoContent();
        });
    }

    private static IResult Error(int status, string error, string description)
        => Results.Json(new { error, error_description = description }, statusCode: status);

    /// <summary>A new access token and a new one-use refresh token, as GoTrue answers a token grant.</summary>
    private JsonObject Session(Account account, HttpRequest request)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var user = User(account);
        var payload = new JsonObject
        {
            ["iss"] = $"{request.Scheme}://{request.Host}/auth/v1",
            ["sub"] = account.Id,
            ["aud"] = "authenticated",
            ["role"] = "authenticated",
            ["email"] = account.Email,
            ["iat"] = now,
            ["exp"] = now + server.AccessTokenSeconds,
            ["is_anonymous"] = false,
            ["session_id"] = Guid.NewGuid().ToString(),
            ["app_metadata"] = user["app_metadata"]!.DeepClone(),
            ["user_metadata"] = user["user_metadata"]!.DeepClone(),
        };
        var accessToken = new JsonWebTokenHandler().CreateToken(payload.ToJsonString(),
            new SigningCredentials(_key, SecurityAlgorithms.HmacSha256));
        var refreshToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        store.Write(s => s.RefreshTokens[refreshToken] = account.Id);
        return new JsonObject
        {
            ["access_token"] = accessToken,
            ["token_type"] = "bearer",
            ["expires_in"] = server.AccessTokenSeconds,
            ["expires_at"] = now + server.AccessTokenSeconds,
            ["refresh_token"] = refreshToken,
            ["user"] = user,
        };
    }

    /// <summary>GoTrue's user object; username and avatar as last set through the API, else as in the data file.</summary>
    public JsonObject User(Account account)
    {
        var (username, avatar) = store.Read(s => s.Users.TryGetValue(account.Id, out var u) ? (u.Username, u.Avatar) : (null, null));
        return new JsonObject
        {
            ["id"] = account.Id,
            ["aud"] = "authenticated",
            ["role"] = "authenticated",
            ["email"] = account.Email,
            ["is_anonymous"] = false,
            ["app_metadata"] = JsonSerializer.SerializeToNode(account.AppMetadata),
            ["user_metadata"] = new JsonObject { ["username"] = username ?? account.Username, ["avatar"] = avatar ?? account.Avatar },
        };
    }
}
