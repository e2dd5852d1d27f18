/*
 * Keeps two process-wide running byte counts, one for simulation downloads and one for report
 * downloads. Every read, add and reset goes through Interlocked, so concurrent callers don't lose
 * updates. Reset zeroes both counts.
 */
namespace Belrirel.Ui.Shared.Diagnostics;

/// <summary>
/// Running totals (bytes) for simulation/report downloads.
/// </summary>
public static class NetworkUsage
{
    private static long _simBytesDownloaded;
    private static long _reportBytesDownloaded;

    public static long SimBytesDownloaded => System.Threading.Interlocked.Read(ref _simBytesDownloaded);

    public static long ReportBytesDownloaded => System.Threading.Interlocked.Read(ref _reportBytesDownloaded);

    /// <summary>
    /// Each count is read separately, so a concurrent add can land between the two reads.
    /// </summary>
    public static long TotalBytesDownloaded => SimBytesDownloaded + ReportBytesDownloaded;

    public static void Reset()
    {
        System.Threading.Interlocked.Exchange(ref _simBytesDownloaded, 0);
        System.Threading.Interlocked.Exchange(ref _reportBytesDownloaded, 0);
    }

    public static void AddSimBytes(long bytes) => Add(ref _simBytesDownloaded, bytes);

    public static void AddReportBytes(long bytes) => Add(ref _reportBytesDownloaded, bytes);

    private static void Add(ref long total, long bytes)
    {
        // Zero or negative counts are ignored, so the totals only go down through Reset.
        if (bytes <= 0)
        {
            return;
        }

        System.Threading.Interlocked.Add(ref total, bytes);
    }
}
