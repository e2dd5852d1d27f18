using System.IO.Pipes;
using Belrirel.Ui.Shared;
using Medallion.Threading.FileSystem;

namespace Belrirel.Ui.Desktop.Services;

/// <summary>
/// Ensures that only one instance of the application runs on the local operating system user account at a time
/// by creating a file-based lock and a named pipe message channel.
/// </summary>
public sealed class SingleInstanceService : IDisposable
{
    /// <summary>
    /// File name under the local user storage directory used as the lock
    /// held by the running instance.
    /// </summary>
    private const string _lockFileName = "belrirel-instance.lock";
    /// <summary>
    /// Shared pipe name used to send activation messages to the existing running instance.
    /// This name is intentionally user-agnostic.
    /// </summary>
    private const string _pipeName = "BelrirelPoker_SingleInstance";
    /// <summary>
    /// Held for the whole run; disposing it releases the lock so a later launch can start as the
    /// main instance.
    /// </summary>
    private FileDistributedLockHandle? _lockHandle;
    private CancellationTokenSource? _listenerCts;
    private Task? _listenerTask;
    public SingleInstanceService()
    {
        // TryAcquireLock builds the lock on this directory, so it must exist first.
        if (!Directory.Exists(GlobalValues.StorageDirectory))
        {
            Directory.CreateDirectory(GlobalValues.StorageDirectory);
        }
    }
    /// <summary>
    /// Attempts to acquire the distributed file system lock for the application instance.
    /// </summary>
    /// <returns>
    /// <c>true</c> if the lock was acquired and the application is allowed to start; otherwise <c>false</c>.
    /// </returns>
    /// <remarks>
    /// On any exception while constructing the lock or attempting acquisition, the method
    /// returns <c>false</c>, treating the failure as if another instance owns the lock.
    /// </remarks>
    public bool TryAcquireLock()
    {
        try
        {
            FileDistributedLock fileLock = new(new DirectoryInfo(GlobalValues.StorageDirectory), _lockFileName);
            // TryAcquire does not wait. It returns null at once when another process holds the
            // lock.
            _lockHandle = fileLock.TryAcquire();
            // A non-null handle is kept in the field and must stay undisposed until Dispose.
            return _lockHandle is not null;
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// Starts a background task that listens for activation messages from subsequently launched instances
    /// and invokes the supplied callback when an activation request arrives.
    /// </summary>
    /// <param name="onActivationRequested">
    /// Callback invoked on a background thread when another instance requests activation of this instance.
    /// The caller is responsible for marshaling to the UI thread if needed.
    /// </param>
    public void StartListening(Action onActivationRequested)
    {
        // A second call is ignored. Only one listener runs, and the first callback stays in use.
        if (_listenerTask is not null)
        {
            return;
        }
        _listenerCts = new CancellationTokenSource();
        // LongRunning asks for a dedicated thread rather than a pool thread for the loop.
        _listenerTask = Task.Factory.StartNew(
            () => ListenForActivationSignalsAsync(onActivationRequested, _listenerCts.Token),
            _listenerCts.Token,
            TaskCreationOptions.LongRunning,
            TaskScheduler.Default);
    }
    /// <summary>
    /// Sends an activation message to an already running instance over a named pipe.
    /// </summary>
    public void SignalExistingInstance()
    {
        try
        {
            using NamedPipeClientStream client = new(
                ".",
                _pipeName,
                PipeDirection.InOut,
                PipeOptions.None);
            // Waits up to 2000 ms for the running copy's server; a timeout is swallowed below.
            client.Connect(2000);
            // The listener never checks the value; any single byte counts as a request.
            client.WriteByte(1);
            client.Flush();
        }
        catch (TimeoutException)
        {
            // Existing instance is unavailable; ignore.
        }
        catch (IOException)
        {
            // I/O error while signaling existing instance; ignore.
        }
        catch (Exception)
        {
            // Best-effort signal; if anything else fails the new process still exits.
        }
    }
    /// <summary>
    /// Asynchronous loop that waits for incoming activation requests and invokes the callback.
    /// </summary>
    /// <param name="onActivationRequested">
    /// Callback invoked when a new instance requests activation. Invoked on a thread-pool thread.
    /// </param>
    /// <param name="cancellationToken">
    /// Token used to signal that the operation should stop listening and exit gracefully.
    /// </param>
    /// <returns>A task that completes when the listener has shut down.</returns>
    private async Task ListenForActivationSignalsAsync(Action onActivationRequested, CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // A fresh server is created each pass because each one serves a single connection.
                // With one allowed instance, a second listener on this name cannot open alongside
                // it.
                NamedPipeServerStream pipeServer = new(
                    _pipeName,
                    PipeDirection.InOut,
                    maxNumberOfServerInstances: 1,
                    transmissionMode: PipeTransmissionMode.Byte,
                    options: PipeOptions.Asynchronous);
                await using (pipeServer)
                {
                    await pipeServer.WaitForConnectionAsync(cancellationToken);
                    byte[] buffer = new byte[1];
                    // The byte count is discarded. A client that connects and closes without
                    // writing still triggers the callback.
                    _ = await pipeServer.ReadAsync(buffer, cancellationToken);
                    // Runs on the listener thread. An exception here is caught below and the loop
                    // keeps listening.
                    onActivationRequested();
                    pipeServer.Disconnect();
                }
            }
            catch (OperationCanceledException)
            {
                // Only cancellation from Dispose ends the loop. Other errors retry at once.
                break;
            }
            catch (IOException)
            {
                // I/O error on pipe; retry.
            }
            catch (Exception)
            {
                // Any other error; retry to keep the listener alive.
            }
        }
    }
    public void Dispose()
    {
        // Cancel first so a pending WaitForConnectionAsync or ReadAsync wakes and the loop can
        // exit.
        _listenerCts?.Cancel();
        try
        {
            // A bounded wait keeps shutdown from hanging on the listener.
            _listenerTask?.Wait(TimeSpan.FromSeconds(1));
        }
        catch
        {
            // Ignore task shutdown errors.
        }
        _listenerCts?.Dispose();
        // Released after the listener is stopped, so a new launch can then take the lock.
        _lockHandle?.Dispose();
        _lockHandle = null;
    }
}
