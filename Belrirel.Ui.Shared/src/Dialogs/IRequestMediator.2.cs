/*
 * Contract for a dialog request: title, priority, a cancellable Closing event and Closed, TryClose
 * and TryCancel, plus a typed result in the generic form.
 */
using System.ComponentModel;

namespace Belrirel.Ui.Shared.Dialogs;

public enum RequestPriority
{
    Normal,
    SystemCritical,
};

public interface IRequestMediator
{
    string Title { get; }

    RequestPriority Priority { get; set; }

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
