/*
 * Handles an exception with an optional action: rethrow, fail fast or raise an alert.
 */
namespace Belrirel.Ui.Shared.ErrorHandler;

public enum ErrorHandlingAction
{
    Rethrow,
    FailFast,
    RaiseAlert,
}

public interface IErrorHandler
{
    Task HandleError(Exception exception, ErrorHandlingAction? action = null);
}
