/*
 * Classifies API failures; Unspecified is zero, so it is the default for an unset value.
 */
namespace Belrirel.Core.Results;

public enum ApiErrorKind
{
    Unspecified = 0,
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
    Logic,
}
