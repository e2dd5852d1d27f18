using System.Runtime.InteropServices;
using Belrirel.Ui.Shared;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace Belrirel.Ui.Telemetry;

/// <summary>
/// Serilog wiring. <see cref="InitializeEarly"/> runs at the very start of
/// <c>Main</c> so a failure anywhere in host building, theme loading or the first
/// frame is still captured; the Sentry sink is attached by
/// <see cref="AttachSentry"/> once the DSN is known.
///
/// Local log: <c>belrirel-YYYYMMDD[.N].log</c> in <c>GlobalValues.LogDirectory</c>, daily roll,
/// 10 MB per file, 7 retained — always written, independent of telemetry settings.
/// </summary>
public static class BelrirelLogging
{
    /// <summary>
    /// Shared by the file sink and the fallback logger, so both keep Information and above.
    /// </summary>
    private const LogEventLevel MinimumLevel = LogEventLevel.Information;

    /// <summary>
    /// 10 × 1024 × 1024 = 10,485,760 bytes per file before it rolls.
    /// </summary>
    internal const long FileSizeLimitBytes = 10L * 1024 * 1024;
    internal const int RetainedFileCountLimit = 7;
    internal const string LogFileName = "belrirel-.log";

    private const string OutputTemplate =
        "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {SourceContext}: {Message:lj}{NewLine}{Exception}";

    private static readonly DeferredSink _sentrySink = new();
    private static readonly Lock _gate = new();
    /// <summary>
    /// Matched on a namespace boundary by IsSourceOrChildOf, so "Polly.Retry" counts but "PollyFoo"
    /// does not.
    /// </summary>
    private static readonly string[] _localOnlySources = { "Polly" };
    private static bool _initialized;
    private static bool _sentryAttached;
    private static Exception? _fileSinkFailure;

    /// <summary>Run at the very start of <c>Main</c>. Idempotent — the first call wins.</summary>
    public static void InitializeEarly()
    {
        using (_gate.EnterScope())
        {
            if (_initialized)
            {
                return;
            }

            // Set before the try, so a failed build still counts as the first call and is not
            // retried.
            _initialized = true;
            try
            {
                Log.Logger = BuildLogger();
                WriteStartupPreamble();
            }
            catch (Exception)
            {
                // Logging must never take the app down; fall back to a logger without the file sink.
                InstallFallbackLogger();
            }
        }
    }

    private static void InstallFallbackLogger()
    {
        try
        {
            // Without a file sink, this logger only forwards to Sentry, and only once a DSN is
            // attached.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Is(MinimumLevel)
                .Enrich.FromLogContext()
                .WriteTo.Conditional(ShouldSendToSentry, wt => wt.Sink(_sentrySink))
                .CreateLogger();
        }
        catch (Exception)
        {
            // Leave Log.Logger as it was.
        }
    }

    /// <summary>
    /// Hook the Sentry sink onto <see cref="InitializeEarly"/>'s logger and initialise
    /// the SDK. Only the first call with a non-empty DSN attaches; a call with an
    /// empty DSN is a no-op and logging stays local. Never throws.
    /// </summary>
    public static void AttachSentry(string dsn, string environment)
    {
        using (_gate.EnterScope())
        {
            if (_sentryAttached || string.IsNullOrWhiteSpace(dsn))
            {
                return;
            }

            // Set before the try, so a failed attach is not retried by later calls.
            _sentryAttached = true;
            try
            {
                var sentryLogger = new LoggerConfiguration()
                    .MinimumLevel.Is(LogEventLevel.Debug)
                    .WriteTo.Sentry(o =>
                    {
                        o.Dsn = dsn;
                        o.Release = "app@" + GlobalValues.SemanticVersion;
                        o.Environment = environment;
                        o.InitializeSdk = true;
                        o.AutoSessionTracking = true;
                        o.IsGlobalModeEnabled = true;
                        o.MinimumEventLevel = LogEventLevel.Error; // only Error+ enters Sentry
                        o.SetBeforeSend((sentryEvent, _) =>
                        {
                            SentryEventEnricher.Enrich(sentryEvent);
                            return sentryEvent;
                        });
                    })
                    .CreateLogger();
                // Until this point DeferredSink drops events, so anything logged earlier never
                // reaches Sentry.
                _sentrySink.Attach(sentryLogger);
                Sentry.SentrySdk.SetTag("semantic_version", GlobalValues.SemanticVersion);
                // Read only after Attach so the Error below actually reaches Sentry. Cleared so it
                // is reported once.
                var fileFailure = _fileSinkFailure;
                if (fileFailure is not null)
                {
                    // The local sink couldn't be wired (e.g. an un-creatable log
                    // directory): say so through Sentry.
                    _fileSinkFailure = null;
                    Log.Error(fileFailure, "Local log file unavailable at {LogDirectory}; this session is telemetry-only",
                        GlobalValues.LogDirectory);
                }
            }
            catch (Exception ex)
            {
                // If the failure came before Attach, this reaches only the local file.
                Log.Error(ex, "Failed to attach the Sentry sink; logging stays local for this session");
            }
        }
    }

    /// <summary>Flush pending events; called on the shutdown path.</summary>
    public static void Shutdown()
    {
        // Disposing the logger reaches DeferredSink.Dispose, which disposes the Sentry logger too.
        Log.CloseAndFlush();
    }

    private static Serilog.Core.Logger BuildLogger()
    {
        var configuration = new LoggerConfiguration()
            .MinimumLevel.Is(LogEventLevel.Information)
            .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
            .MinimumLevel.Override("Microsoft.EntityFrameworkCore", LogEventLevel.Warning)
            .MinimumLevel.Override("System.Net.Http", LogEventLevel.Warning)
            .MinimumLevel.Override("Polly", LogEventLevel.Warning)
            .Enrich.FromLogContext()
            // A constant SourceContext is the fallback for call sites without a
            // provider-injected ILogger<T>.
            .Enrich.WithProperty(Constants.SourceContextPropertyName, "App")
            .WriteTo.Conditional(ShouldSendToSentry, wt => wt.Sink(_sentrySink));

        // On failure the configuration comes back unchanged and the logger has no file sink.
        configuration = TryConfigureFileSink(configuration);

        return configuration.CreateLogger();
    }

    /// <summary>
    /// Whether anything is wired to write <c>belrirel-*.log</c> — always, the local-log
    /// sink is unconditional.
    /// </summary>
    internal static bool ShouldWriteLogFile()
    {
        return true;
    }

    /// <summary>
    /// Sentry-sink conditional: events tagged <c>LocalOnly = true</c>, or raised from a
    /// <c>SourceContext</c> under a local-only namespace (<c>Polly</c>), stay local — the
    /// <c>belrirel-*.log</c> file sink gets them, Sentry never does.
    /// SourceContext match is on a namespace boundary — exact (<c>Polly</c>) or
    /// trailing-dot prefix (<c>Polly.…</c>), never <c>PollyFoo</c>.
    /// </summary>
    internal static bool ShouldSendToSentry(LogEvent logEvent)
    {
        // Only a boolean true counts: the string "true" or a false value still goes to Sentry.
        if (logEvent.Properties.TryGetValue("LocalOnly", out var flag)
            && flag is ScalarValue { Value: true })
        {
            return false;
        }

        if (logEvent.Properties.TryGetValue(Constants.SourceContextPropertyName, out var context)
            && context is ScalarValue { Value: string source })
        {
            foreach (var prefix in _localOnlySources)
            {
                if (IsSourceOrChildOf(source, prefix))
                {
                    return false;
                }
            }
        }

        return true;
    }

    private static bool IsSourceOrChildOf(string source, string prefix)
    {
        // Ordinal and case-sensitive: "Polly" and "Polly.Retry" match, "PollyFoo" and "polly" do
        // not.
        return source.StartsWith(prefix, StringComparison.Ordinal)
               && (source.Length == prefix.Length || source[prefix.Length] == '.');
    }

    /// <summary>
    /// Wires the local log sink under <c>GlobalValues.LogDirectory</c>. Any failure
    /// (unwritable per-user storage) records the exception for the session's Sentry note
    /// and returns the configuration unchanged, so the app keeps running telemetry-only.
    /// <paramref name="directory"/> overrides the destination for tests.
    /// </summary>
    internal static LoggerConfiguration TryConfigureFileSink(LoggerConfiguration config, string? directory = null)
    {
        try
        {
            // Tests inject temp directories; the rest settle for the default 10 MB.
            return ConfigureFileSink(config, directory ?? GlobalValues.LogDirectory);
        }
        catch (Exception ex)
        {
            // Reported through Sentry once AttachSentry succeeds. Without a DSN it is never
            // reported.
            _fileSinkFailure = ex;
            return config;
        }
    }

    internal static LoggerConfiguration ConfigureFileSink(LoggerConfiguration config, string directory, long? fileSizeLimitBytes = null)
    {
        // No-op if the directory exists. Throws if it can't be created, which TryConfigureFileSink
        // catches.
        Directory.CreateDirectory(directory);
        // The rolling sink inserts the date between "belrirel-" and ".log". Unbuffered so each event
        // is on disk at once. Shared so several processes can write the same file. Files beyond
        // the newest 7 are deleted.
        return config.WriteTo.File(
            Path.Combine(directory, LogFileName),
            restrictedToMinimumLevel: MinimumLevel,
            outputTemplate: OutputTemplate,
            fileSizeLimitBytes: fileSizeLimitBytes ?? FileSizeLimitBytes,
            buffered: false,
            shared: true,
            rollingInterval: RollingInterval.Day,
            rollOnFileSizeLimit: true,
            retainedFileCountLimit: RetainedFileCountLimit);
    }

    private static void WriteStartupPreamble()
    {
        Log.Information("===== {ProductName} {Version} ({Audience}) starting =====",
            GlobalValues.ProductName, GlobalValues.SemanticVersion, GlobalValues.DbAudience.ToString());
        Log.Information("OS {OperatingSystem} ({OsArchitecture}); runtime {Runtime} ({ProcessArchitecture})",
            RuntimeInformation.OSDescription, RuntimeInformation.OSArchitecture.ToString(),
            RuntimeInformation.FrameworkDescription, RuntimeInformation.ProcessArchitecture.ToString());
        Log.Information("Storage {StorageDirectory}; logs {LogDirectory}; database {DbFileName}",
            GlobalValues.StorageDirectory, GlobalValues.LogDirectory, GlobalValues.DbFileName);
    }
}
