/*
 * Caches the parsed claims of the most recently requested access token so repeated reads of that
 * token skip parsing. Get checks the published instance without locking, then rechecks under the
 * lock before parsing, so concurrent misses for one token parse it once. Peek reads the same slot
 * but never stores, and Clear empties it under the lock.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Belrirel.Ui.Utilities.UserSessions;

/// <summary>
/// Publishes the claims for one exact access token. Hot readers load a volatile immutable object; a
/// lock serializes missed parses only.
/// </summary>
internal sealed class AccessTokenClaimsCache
{
    private readonly Lock _fill = new();
    private AccessTokenClaims? _active;

    internal int ParseCount { get; private set; }

    public AccessTokenClaims? Get(string? activeJwt, out bool parsedNow)
    {
        parsedNow = false;

        var active = Volatile.Read(ref _active);
        if (IsFor(active, activeJwt))
        {
            return active;
        }

        using var fill = _fill.EnterScope();

        // Recheck after acquiring the lock: another thread may have published this token's claims
        // while this one waited.
        active = _active;
        if (IsFor(active, activeJwt))
        {
            return active;
        }

        var claims = AccessTokenClaims.Parse(activeJwt!);
        ParseCount++;
        parsedNow = true;

        Volatile.Write(ref _active, claims);
        return claims;
    }

    public AccessTokenClaims? Peek(string? jwt)
    {
        var active = Volatile.Read(ref _active);
        // A miss parses a fresh result on every call without publishing it or incrementing
        // ParseCount.
        return IsFor(active, jwt) ? active : AccessTokenClaims.Parse(jwt!);
    }

    public void Clear()
    {
        using var fill = _fill.EnterScope();

        Volatile.Write(ref _active, null);
    }

    private static bool IsFor(
        [NotNullWhen(true)] AccessTokenClaims? claims,
        string? jwt) =>
        claims is not null && string.Equals(claims.Token, jwt, StringComparison.Ordinal);
}
