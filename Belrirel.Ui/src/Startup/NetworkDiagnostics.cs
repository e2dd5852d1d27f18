using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Belrirel.Ui.Shared.Diagnostics;

/// <summary>
/// Describes, for the error log, whether a server's host name resolves and whether a TCP
/// connection to it opens, so an unreachable API can be told apart from a failing one.
/// </summary>
public static class NetworkDiagnostics
{
    private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(3);

    public static async Task<string> DescribeAsync(Uri uri)
    {
        IPAddress[] addresses;
        try
        {
            addresses = await Dns.GetHostAddressesAsync(uri.Host).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            return $"DNS lookup of {uri.Host} failed ({ex.Message})";
        }

        if (addresses.Length == 0)
            return $"DNS lookup of {uri.Host} returned no address";

        var stopwatch = Stopwatch.StartNew();
        try
        {
            using var client = new TcpClient();
            using var timeout = new CancellationTokenSource(ConnectTimeout);
            await client.ConnectAsync(addresses, uri.Port, timeout.Token).ConfigureAwait(false);
            return $"{uri.Host} resolves to {string.Join(", ", addresses.Select(a => a.ToString()))}; " +
                   $"TCP port {uri.Port} opened in {stopwatch.ElapsedMilliseconds} ms";
        }
        catch (Exception ex)
        {
            return $"{uri.Host} resolves to {string.Join(", ", addresses.Select(a => a.ToString()))}; " +
                   $"TCP port {uri.Port} did not open after {stopwatch.ElapsedMilliseconds} ms ({ex.Message})";
        }
    }
}
