using System.Diagnostics;
using Poker.Enums;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Finds a running poker client: a process whose name contains one of the poker sites' names.
/// </summary>
public static class PokerClientDetector
{
    /// <summary>
    /// The name of the first poker site with a running client, or null when none is open.
    /// </summary>
    public static string? GetOpenPokerClients()
    {
        var sites = Enum.GetValues<PokerSite>().Where(site => site != PokerSite.Any).ToList();
        foreach (var process in Process.GetProcesses())
        {
            using (process)
            {
                var site = sites.FirstOrDefault(s => process.ProcessName.Contains(s.ToString(), StringComparison.OrdinalIgnoreCase));
                if (site != PokerSite.Any)
                {
                    return site.ToString();
                }
            }
        }

        return null;
    }
}
