/*
 * HandleError takes an exception and an optional ErrorHandlingAction, defaulting to null.
 */
namespace Belrirel.Ui.Shared.ErrorHandler;

public interface IErrorHandler
{
    Task HandleError(Exception exception, ErrorHandlingAction? action = default);
}
