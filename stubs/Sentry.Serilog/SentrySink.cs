// Stand-in for Sentry.Serilog, which no registry here serves: a Serilog sink that starts the Sentry SDK (Sentry package) and sends it every event at or above MinimumEventLevel
using Sentry;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<global::Sentry.Serilog.SentrySerilogOptions> configureOptions)
        {
            var options = new global::Sentry.Serilog.SentrySerilogOptions();
            configureOptions(options);
            return loggerConfiguration.Sink(new global::Sentry.Serilog.SentrySink(options));
        }
    }
}

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>Whether the sink starts the Sentry SDK itself with these options.</summary>
        public bool InitializeSdk { get; set; } = true;

        /// <summary>Events below this level are not sent to Sentry.</summary>
        public LogEventLevel MinimumEventLevel { get; set; } = LogEventLevel.Error;
    }

    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable? _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            if (options.InitializeSdk)
                _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            if (logEvent.Level < _options.MinimumEventLevel)
                return;

            var sentryEvent = new SentryEvent(logEvent.Exception)
            {
                Message = new SentryMessage { Formatted = logEvent.RenderMessage() },
                Level = logEvent.Level switch
                {
                    LogEventLevel.Fatal => SentryLevel.Fatal,
                    LogEventLevel.Error => SentryLevel.Error,
                    LogEventLevel.Warning => SentryLevel.Warning,
                    LogEventLevel.Information => SentryLevel.Info,
                    _ => SentryLevel.Debug
                }
            };
            foreach (var (name, value) in logEvent.Properties)
                sentryEvent.SetExtra(name, value.ToString());

            SentrySdk.CaptureEvent(sentryEvent);
        }

        public void Dispose() => _sdk?.Dispose();
    }
}
