/*
 * Backs a dialog shown by IInteractionService.RequestAsync, which returns a TResult. Closing
 * passes CancelEventArgs, so a handler can veto the close.
 */
using System.ComponentModel;

namespace Belrirel.Ui.Shared.Dialogs;

public interface IRequestMediator
{
    string Title { get; }

    RequestPriority Priority { get; set; }

    SkrimAction SkrimAction { get; }

    event EventHandler<CancelEventArgs>? Closing;

    event EventHandler? Closed;

    Task<bool> TryClose();

    Task<bool> TryCancel();
}

public interface IRequestMediator<out TResult> : IRequestMediator
{
    TResult RequestResult { get; }

    TResult ProduceResult();
}
