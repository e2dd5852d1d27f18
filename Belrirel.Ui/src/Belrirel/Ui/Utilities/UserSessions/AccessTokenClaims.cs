/*
 * Decodes an access token's JWT payload without validating it and exposes its subject, expiry and
 * two metadata claims as typed values. Parse drives the flow: ReadClaims flattens the token's
 * claims into a name-to-value map, then the app_metadata and user_metadata claims, which arrive as
 * JSON strings, are parsed separately. A token that cannot be read still yields an instance, with
 * IsReadable false, carrying the raw token and any exception.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Text.Json;
using Belrirel.Api.Contracts.Account.Claims;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Claims read from one exact access token. Signature verification is intentionally separate.
/// </summary>
internal sealed record AccessTokenClaims(
    string Token,
    bool IsReadable,
    string? Subject,
    bool HasExpiry,
    string? Expiry,
    BelrirelAppMetadata AppMetadata,
    IReadOnlyDictionary<string, object?>? UserMetadata,
    Exception? ParseError)
{
    private const string AppMetadataClaim = "app_metadata";
    private const string UserMetadataClaim = "user_metadata";
    private const string SubjectClaim = "sub";
    private const string ExpiryClaim = "exp";

    /// <summary>
    /// Shared fallback with every field null, returned whenever app_metadata is absent, blank, not
    /// a JSON object or not valid JSON.
    /// </summary>
    internal static readonly BelrirelAppMetadata EmptyAppMetadata = new(Roles: null, SubscriptionStatus: null,
        SubscriptionSource: null, Plan: null);

    public static AccessTokenClaims Unreadable(string token, Exception? error = null) =>
        new(token, false, null, false, null, EmptyAppMetadata, null, error);

    public static AccessTokenClaims Parse(string jwt)
    {
        // Null or empty input never reaches the JWT reader and yields an unreadable result with no
        // ParseError.
        if (string.IsNullOrEmpty(jwt))
        {
            return Unreadable(jwt);
        }

        Dictionary<string, object?> claims;
        try
        {
            claims = ReadClaims(jwt);
        }
        catch (Exception ex)
        {
            // Reader exceptions, such as a malformed segment, are kept in ParseError rather than
            // rethrown, so the caller still gets a result tied to this exact token.
            return Unreadable(jwt, ex);
        }

        // Claims that occurred more than once are stored as lists, so the as string casts yield
        // null for them; a repeated exp therefore gives HasExpiry true with Expiry null.
        return new AccessTokenClaims(
            jwt,
            true,
            claims.GetValueOrDefault(SubjectClaim) as string,
            claims.ContainsKey(ExpiryClaim),
            claims.GetValueOrDefault(ExpiryClaim) as string,
            ReadAppMetadata(claims.GetValueOrDefault(AppMetadataClaim) as string),
            ReadUserMetadata(claims.GetValueOrDefault(UserMetadataClaim) as string),
            null);
    }

    private static Dictionary<string, object?> ReadClaims(string jwt)
    {
        var handler = new JwtSecurityTokenHandler();
        var token = handler.ReadJwtToken(jwt);
        var claims = new Dictionary<string, object?>();

        foreach (var claim in token.Claims)
        {
            // JWT claims may legitimately repeat (roles is the common case).
            if (claims.TryGetValue(claim.Type, out var existing) is false)
            {
                claims[claim.Type] = claim.Value;
            }
            else if (existing is List<string> values)
            {
                values.Add(claim.Value);
            }
            else
            {
                // A second occurrence turns the stored string into a list: roles "a" then "b"
                // becomes ["a", "b"], and a third "c" is appended by the branch above.
                claims[claim.Type] = new List<string> { existing!.ToString()!, claim.Value };
            }
        }

        return claims;
    }

    internal static BelrirelAppMetadata ReadAppMetadata(string? json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return EmptyAppMetadata;
        }

        try
        {
            using var document = JsonDocument.Parse(json);
            var root = document.RootElement;
            // Valid JSON that is not an object, such as an array or a string, is treated like a
            // missing claim.
            if (root.ValueKind is not JsonValueKind.Object)
            {
                return EmptyAppMetadata;
            }

            return new BelrirelAppMetadata(
                ReadRoles(root),
                ReadString(root, "subscription_status"),
                ReadString(root, "subscription_source"),
                ReadString(root, "plan"));
        }
        catch (JsonException)
        {
            return EmptyAppMetadata;
        }
    }

    private static string? ReadString(JsonElement root, string key) =>
        root.TryGetProperty(key, out var value) && value.ValueKind is JsonValueKind.String
            ? value.GetString()
            : null;

    private static string[]? ReadRoles(JsonElement root)
    {
        // Null means no roles array was present, unlike an empty array when the array exists but
        // holds no strings; non-string entries are dropped.
        if (root.TryGetProperty("roles", out var roles) is false || roles.ValueKind is not JsonValueKind.Array)
        {
            return null;
        }

        return roles.EnumerateArray()
            .Where(role => role.ValueKind is JsonValueKind.String)
            .Select(role => role.GetString()!)
            .ToArray();
    }

    private static IReadOnlyDictionary<string, object?>? ReadUserMetadata(string? json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return null;
        }

        try
        {
            using var document = JsonDocument.Parse(json);
            if (document.RootElement.ValueKind is not JsonValueKind.Object)
            {
                return null;
            }

            // Duplicate property names keep their last value; each value is cloned so it stays
            // readable after the document is disposed at the end of the using scope.
            return document.RootElement.EnumerateObject()
                .GroupBy(property => property.Name)
                .ToDictionary(group => group.Key, group => (object?)group.Last().Value.Clone());
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
