using System.Threading.Channels;
using Belrirel.Results;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Keeps up to <c>depth</c> results made ahead by a producer running in the background, so the
/// next one is ready when asked for. Results still queued when it is disposed are disposed too.
/// </summary>
public sealed class PrefetchQueue<T, TError>(Func<CancellationToken, Task<Result<T, TError>>> produce, int depth)
    : IDisposable
{
    private readonly Channel<Result<T, TError>> _channel = Channel.CreateBounded<Result<T, TError>>(depth);
    private readonly CancellationTokenSource _cts = new();
    private Task? _producer;

    public void Start() => _producer ??= Task.Run(async () =>
    {
        try
        {
            while (!_cts.IsCancellationRequested)
                await _channel.Writer.WriteAsync(await produce(_cts.Token), _cts.Token);
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            _channel.Writer.TryComplete();
        }
    });

    public async Task<Result<T, TError>> DequeueAsync(CancellationToken ct) =>
        await _channel.Reader.ReadAsync(ct);

    public void Dispose()
    {
        _cts.Cancel();
        _channel.Writer.TryComplete();
        while (_channel.Reader.TryRead(out var result))
            if (result.IsSuccess && result.Value is IDisposable disposable)
                disposable.Dispose();
    }
}
