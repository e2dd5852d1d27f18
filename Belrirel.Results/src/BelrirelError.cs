/*
 * Base error record holding a detail text, an optional chained inner error and an exception.
 */
namespace Belrirel.Results;

public record BelrirelError(string Details,
    BelrirelError? InnerError,
    Exception? Exception)
{
    public string Details { get; } = Details;
    public BelrirelError? InnerError { get; } = InnerError;
    public Exception? Exception { get; } = Exception;
}
