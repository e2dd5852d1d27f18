/*
 * Describes a failed API call as a BelrirelError that also carries an error kind and an optional
 * HTTP status code.
 */
using System.Net;

namespace Belrirel.Core.Results
{
    public sealed record ApiError
        (ApiErrorKind Kind, string Details, HttpStatusCode? StatusCode = null, BelrirelError? InnerError = null, Exception? Exception = null)
        : BelrirelError(Details, InnerError, Exception);
}
