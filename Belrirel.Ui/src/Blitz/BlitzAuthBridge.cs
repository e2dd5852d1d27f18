/*
 * Validates auth requests that a hosted web page sends as JSON, checks a claimed API origin
 * against the configured base URI, and builds JavaScript snippets for the native side to run in
 * the page. The snippets announce readiness, deliver an auth response, or signal that the session
 * ended. Each snippet first evaluates the host's DocumentGuard expression. The readiness and
 * response snippets also require window.receiveAuthResponseFromNativeApp to be a function, and
 * evaluate to false when either check fails so the caller can tell whether they ran. Responses are
 * serialized to JSON and inlined as the argument of that page function.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Results;
using Belrirel.Ui.Features.Blitz;
using Belrirel.Ui.Features.Teltetec;
using Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;
using Belrirel.Ui.Shared;
using Poker.Enums;

namespace Belrirel.Ui.Features.Blitz;

// Wire format for native -> page auth responses.
public sealed class BlitzAuthResponse
{
    /// <summary>
    /// Type and Version are computed get-only properties, so every serialized response carries the
    /// same type tag and version 1 without callers setting them.
    /// </summary>
    public string Type => "belrirel-blitz:auth-response";
    public int Version => 1;
    public required string RequestId { get; init; }
    public required string Status { get; init; }
    public string? AccessToken { get; init; }
    public string? UserId { get; init; }
    public string? Username { get; init; }
}

/// <summary>
/// ApiOrigin is only length-checked during parsing; MatchesApiOrigin is the separate check against
/// the configured base URI.
/// </summary>
public sealed record BlitzAuthRequest(string RequestId, string ApiOrigin);

public static class BlitzAuthBridge
{
    /// <summary>
    /// Every rejection returns false with request left null instead of throwing, so callers only
    /// need the boolean.
    /// </summary>
    public static bool TryParseRequest(string? body, out BlitzAuthRequest? request)
    {
        request = null;
        // The 2048-character cap is applied before parsing, which bounds the work done on
        // oversized bodies.
        if (body is null || body.Length > 2048)
        {
            return false;
        }

        try
        {
            using var document = JsonDocument.Parse(body);
            var root = document.RootElement;
            // GetString throws InvalidOperationException when "type" is not a JSON string, and
            // that exception is caught below. Version must parse as the integer 1 exactly.
            if (root.ValueKind != JsonValueKind.Object ||
                !root.TryGetProperty("type", out var type) ||
                type.GetString() != "belrirel-blitz:auth-request" ||
                !root.TryGetProperty("version", out var version) ||
                !version.TryGetInt32(out var versionValue) ||
                versionValue != 1 ||
                !root.TryGetProperty("requestId", out var requestIdElement))
            {
                return false;
            }

            // A JSON null requestId gives null and is rejected by IsNullOrEmpty. A number or
            // object throws and is caught below.
            var requestId = requestIdElement.GetString();
            if (string.IsNullOrEmpty(requestId) || requestId.Length > 64)
            {
                return false;
            }

            // Only ASCII letters, digits and '-' are allowed, so "ab-12" passes while "ab_12" or a
            // non-ASCII letter fails.
            foreach (var ch in requestId)
            {
                if (!(char.IsAsciiLetterOrDigit(ch) || ch == '-'))
                {
                    return false;
                }
            }

            if (!root.TryGetProperty("apiOrigin", out var apiOriginElement))
            {
                return false;
            }

            var apiOrigin = apiOriginElement.GetString();
            if (string.IsNullOrEmpty(apiOrigin) || apiOrigin.Length > 256)
            {
                return false;
            }

            request = new BlitzAuthRequest(requestId, apiOrigin);
            return true;
        }
        catch (Exception exception) when (exception is JsonException or InvalidOperationException or FormatException)
        {
            return false;
        }
    }

    // Scheme/host/port must match exactly; allow plain http only for loopback
    // addresses, and https everywhere else.
    public static bool MatchesApiOrigin(string? origin, Uri apiBaseUri)
    {
        // Null, empty or relative strings fail here.
        if (!Uri.TryCreate(origin, UriKind.Absolute, out var originUri))
        {
            return false;
        }

        // The origin must be bare scheme, host and optional port. A trailing path, query, fragment
        // or user info rejects it, while a bare host parses with AbsolutePath "/".
        if (originUri.UserInfo.Length != 0 ||
            originUri.AbsolutePath != "/" ||
            originUri.Query.Length != 0 ||
            originUri.Fragment.Length != 0)
        {
            return false;
        }

        // Uri.Port returns the scheme default when no port is written, so an omitted port matches
        // an explicit default port.
        if (originUri.Scheme != apiBaseUri.Scheme ||
            originUri.Host != apiBaseUri.Host ||
            originUri.Port != apiBaseUri.Port)
        {
            return false;
        }

        // IsLoopback covers names such as localhost and loopback IP addresses.
        return originUri.Scheme == Uri.UriSchemeHttps ||
               (originUri.Scheme == Uri.UriSchemeHttp && originUri.IsLoopback);
    }

    /// <summary>
    /// Returns a JS boolean expression that is spliced into other scripts. DocumentGuard is wrapped
    /// in parentheses so its operators cannot bind with the &amp;&amp; that follows.
    /// </summary>
    private static string CheckAuthReceiverReady(BlitzHost host)
    {
        return "(" + host.DocumentGuard + ") && typeof window.receiveAuthResponseFromNativeApp === 'function'";
    }

    internal static string CreateBootstrapScript(BlitzHost host)
    {
        // The ready flag and the host-ready event are set only after the guard passes. The
        // script's last value, true or false, tells the caller whether the page accepted it.
        return "(() => {\n" +
               "    const canReceiveAuth = " + CheckAuthReceiverReady(host) + ";\n" +
               "    if (!canReceiveAuth) return false;\n" +
               "    window.isNativeAppReady = true;\n" +
               "    window.dispatchEvent(new Event('belrirel-blitz:host-ready'));\n" +
               "    return true;\n" +
               "})();";
    }

    internal static string CreateResponseScript(BlitzAuthResponse response, BlitzHost host)
    {
        // A JSON object is a valid JS expression, so the serialized text can be passed directly as
        // the call argument.
        var json = JsonSerializer.Serialize(response, BlitzAuthJsonContext.Default.BlitzAuthResponse);
        return "(() => {\n" +
               "    const canReceiveAuth = " + CheckAuthReceiverReady(host) + ";\n" +
               "    if (!canReceiveAuth) return false;\n" +
               "    window.receiveAuthResponseFromNativeApp(" + json + ");\n" +
               "    return true;\n" +
               "})();";
    }

    internal static string CreateSessionEndedScript(BlitzHost host)
    {
        // Only the document guard is checked here, not the receiver function. The script evaluates
        // to undefined either way.
        return "(() => {\n" +
               "    if (!(" + host.DocumentGuard + ")) return;\n" +
               "    window.isNativeAppReady = false;\n" +
               "    window.dispatchEvent(new Event('belrirel-blitz:session-ended'));\n" +
               "})();";
    }
}
