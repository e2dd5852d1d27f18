using System.Net;

namespace Belrirel.Results;

public enum ApiErrorKind
{
    Unspecified,
    Network,
    Forbidden,
    Authentication,
    Authorization,
    RateLimit,
    Server,
    Serialization,
    ClientCanceled,
    BadUri,
    BadRequest,
    NotFound,
    Logic
}

/// <summary>
/// Kind and StatusCode are redeclared as get-only properties, so they can be set only through the
/// constructor. Details, InnerError and Exception are passed on to the base record.
/// </summary>
public sealed record ApiError(ApiErrorKind Kind,
    string Details,
    HttpStatusCode? StatusCode = default,
    BelrirelError? InnerError = default,
    Exception? Exception = default) : BelrirelError(Details, InnerError, Exception)
{
    public ApiErrorKind Kind { get; } = Kind;
    public HttpStatusCode? StatusCode { get; } = StatusCode;

    /// <summary>A message the server sent to be shown to the user as is; null when it sent none.</summary>
    public string? ServerDisplayMessage { get; init; }
}
