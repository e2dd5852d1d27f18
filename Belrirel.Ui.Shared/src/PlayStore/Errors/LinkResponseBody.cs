using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.Ui.Shared.PlayStore.Errors;

/// <summary>
/// A server answer body that separates "the server said nothing" from "the body could not be read".
/// </summary>
public sealed class LinkResponseBody
{
    /// <summary>
    /// Empty carries "" and Unavailable carries null, so Content alone also tells them apart.
    /// </summary>
    public static LinkResponseBody Empty { get; } = new(State.Empty, string.Empty);
    public static LinkResponseBody Unavailable { get; } = new(State.Unavailable, null);

    private readonly State _state;

    private LinkResponseBody(State state, string? content)
    {
        _state = state;
        Content = content;
    }

    /// <summary>Wraps a real answer body. Whitespace is still content, and an empty string is <see cref="Empty"/>.</summary>
    public static LinkResponseBody Text(string content)
        => content.Length == 0 ? Empty : new LinkResponseBody(State.Text, content);

    public bool IsEmpty => _state == State.Empty;
    public bool IsUnavailable => _state == State.Unavailable;
    public string? Content { get; }

    /// <summary>
    /// Reads the answer body. Any read fault becomes <see cref="Unavailable"/> rather than an empty body.
    /// Cancellation propagates untouched.
    /// </summary>
    public static async Task<LinkResponseBody> ReadAsync(
        HttpContent content, CancellationToken token, Action<Exception>? onReadFailure = null)
    {
        try
        {
            // A zero-length body goes through Text and comes back as Empty, not as a Text
            // instance.
            return Text(await content.ReadAsStringAsync(token).ConfigureAwait(false));
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception exception)
        {
            onReadFailure?.Invoke(exception);
            return Unavailable;
        }
    }

    /// <summary>
    /// Only Text shows its content. The other states print their name, for example "Unavailable".
    /// </summary>
    public override string ToString() => _state == State.Text ? $"Text({Content})" : _state.ToString();

    private enum State
    {
        Empty,
        Text,
        Unavailable,
    }
}
