using Serilog.Core;
using Serilog.Events;

namespace Belrirel.Ui.Telemetry;

/// <summary>
/// Forwarder so the Sentry sink can be attached after <see cref="BelrirelLogging.InitializeEarly"/>
/// has already installed the logger: <see cref="Attach"/> swaps in the working sink once the
/// DSN is known, <see cref="Emit"/> before that is a no-op.
/// </summary>
internal sealed class DeferredSink : ILogEventSink, IDisposable
{
    private ILogEventSink? _inner;

    public void Attach(ILogEventSink sink)
    {
        // Volatile publishes the sink to logging threads without taking the lock.
        Volatile.Write(ref _inner, sink);
    }

    public void Emit(LogEvent logEvent)
    {
        // Before Attach, events are dropped, not buffered.
        Volatile.Read(ref _inner)?.Emit(logEvent);
    }

    public void Dispose()
    {
        (Volatile.Read(ref _inner) as IDisposable)?.Dispose();
    }
}
