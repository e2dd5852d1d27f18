/*
 * Base error record holding a message, an optional inner error and an optional exception.
 */
namespace Belrirel.Core.Results
{
    public record BelrirelError(string Details, BelrirelError? InnerError, Exception? Exception);
}
