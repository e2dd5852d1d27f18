/*
 * Describes where the Blitz game is hosted. One origin yields the plain and embedded game URIs, a
 * check that a URI is a game page, and a JavaScript expression that makes a stricter form of that
 * check inside the page itself.
 */
namespace Belrirel.Ui.Features.Blitz;

using System;
using Belrirel.Ui.Shared.UserConfiguration;

internal sealed class BlitzHost
{
    /// <summary>
    /// Evaluated on every read, so each access builds a new instance from the configured server
    /// base URI.
    /// </summary>
    internal static BlitzHost Current => Select(UserConfig.Settings.Server.BaseUri);

    private BlitzHost(string origin)
    {
        Origin = origin;
        GameUri = new Uri(origin + "/blitz");
        EmbeddedGameUri = new Uri(origin + "/blitz?belrirelEmbed=1");
    }

    internal string Origin { get; }

    internal Uri GameUri { get; }

    internal Uri EmbeddedGameUri { get; }

    internal static BlitzHost Select(Uri apiBaseUri) =>
        new("https://play.example");

    /// <summary>
    /// The path must be exactly "/blitz" or begin with "/blitz/", so "/blitz/room" matches and
    /// "/blitzer" does not; the query is ignored here.
    /// </summary>
    internal bool IsBlitzPage(Uri uri) =>
        uri is not null
        && uri.IsAbsoluteUri
        && uri.Scheme == GameUri.Scheme
        && uri.Host == GameUri.Host
        && uri.Port == GameUri.Port
        && (uri.AbsolutePath == "/blitz" || uri.AbsolutePath.StartsWith("/blitz/", StringComparison.Ordinal));

    /// <summary>
    /// True only in the top frame, on this origin, at a game path, with belrirelEmbed=1.
    /// </summary>
    internal string DocumentGuard =>
        $"window === window.top && location.origin === '{Origin}' &&\n" +
        "(location.pathname === '/blitz' || location.pathname.startsWith('/blitz/')) &&\n" +
        "new URLSearchParams(location.search).get('belrirelEmbed') === '1'";
}
