using Serilog.Context;

namespace Belrirel.Ui.Shared.Logging;

public static class BelrirelLog
{
    /// <summary>
    /// Turns on the extra diagnostic lines meant for the team (dev runs, organization members).
    /// </summary>
    public static bool InternalDiagnosticsEnabled { get; set; }

    /// <summary>
    /// Events logged inside the scope carry LocalOnly = true, so BelrirelLogging writes them to the
    /// log file and never sends them to Sentry.
    /// </summary>
    public static IDisposable LocalOnlyScope() => LogContext.PushProperty("LocalOnly", true);
}
