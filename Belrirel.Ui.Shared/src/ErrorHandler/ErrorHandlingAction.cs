/*
 * Optional action given to IErrorHandler.HandleError, whose default is null.
 */
namespace Belrirel.Ui.Shared.ErrorHandler;

public enum ErrorHandlingAction
{
    Rethrow,
    FailFast,
    RaiseAlert
}
