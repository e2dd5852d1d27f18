using System.Runtime.ExceptionServices;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.ErrorHandler;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// Logs every error, then acts as asked: rethrow it, end the process, or tell the user in an
/// alert. With no action given the error is only logged.
/// </summary>
public sealed class ErrorHandler(IInteractionService interactionService, ILogger<ErrorHandler> logger) : IErrorHandler
{
    public async Task HandleError(Exception exception, ErrorHandlingAction? action = default)
    {
        logger.LogError(exception, "Unhandled error ({Action})", action?.ToString() ?? "log only");

        switch (action)
        {
            case ErrorHandlingAction.Rethrow:
                ExceptionDispatchInfo.Throw(exception);
                break;
            case ErrorHandlingAction.FailFast:
                Environment.FailFast(exception.Message, exception);
                break;
            case ErrorHandlingAction.RaiseAlert:
                await interactionService.AlertAsync("Something went wrong", exception.Message, isError: true).ConfigureAwait(false);
                break;
        }
    }
}
