using System.Net;

namespace Belrirel.Results;

/// <summary>
/// Base of the App Store error records: the kind of failure, plus the text, HTTP status and
/// exception behind it when there is one.
/// </summary>
public abstract record Error<TKind>(TKind Kind) where TKind : struct, Enum
{
    public string Message { get; init; } = Kind.ToString();
    public HttpStatusCode? HttpStatus { get; init; }
    public Exception? InnerException { get; init; }

    public string GetUserMessage() => Message;
}
