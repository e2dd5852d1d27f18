using System;
using System.ComponentModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.AvaloniaControls.Dialogs;

/// <summary>
/// A base implementation for a custom dialog that executes a notions of 'close' and 'cancel' with a yielded
/// result. Usage of this type is for displaying a dialog that requires some function to be invoked before
/// returning.
/// </summary>
/// <typeparam name="TResult">The type of result this view-model will yield.</typeparam>
public abstract partial class RequestViewModelBase<TResult> : ObservableValidator, IRequestMediator<TResult>
{
    /// <summary>
    /// Contains the title that the window embedding this dialog contains.
    /// </summary>
    [ObservableProperty] private string _title;

    /// <inheritdoc />
    public event EventHandler<CancelEventArgs>? Closing;

    /// <inheritdoc />
    public event EventHandler? Closed;

    /// <summary>
    /// Produces a result for this view-model.
    /// </summary>
    /// <returns>The result of this dialog.</returns>
    public abstract TResult ProduceResult();

    /// <inheritdoc />
    public RequestPriority Priority { get; set; }

    /// <summary>What tapping outside the dialog does; a tap cancels unless a dialog says otherwise.</summary>
    public virtual SkrimAction SkrimAction => SkrimAction.Cancel;

    /// <inheritdoc />
    public TResult? RequestResult { get; private set; }

    /// <summary>
    /// Responsible for trying to cancel this dialog. If it's determined that this dialog can close,
    /// a null result is presented.
    /// </summary>
    [RelayCommand]
    public virtual Task<bool> TryCancel()
    {
        var arg = new CancelEventArgs();
        // Every handler gets the same args and may set or clear Cancel, so the value left after
        // the last handler decides.
        Closing?.Invoke(this, arg);
        if (arg.Cancel)
        {
            // A veto leaves RequestResult unchanged and raises no Closed.
            return Task.FromResult(false);
        }

        // For a value-type TResult, default is its zero value, not null.
        RequestResult = default;
        // Raised after RequestResult is set so Closed handlers read the final result.
        Closed?.Invoke(this, EventArgs.Empty);
        return Task.FromResult(true);
    }

    /// <summary>
    /// Responsible for trying to close this dialog. If it's determined that this dialog can close,
    /// a result is produced and sent to the awaiter of this dialog.
    /// </summary>
    [RelayCommand]
    public virtual Task<bool> TryClose()
    {
        var arg = new CancelEventArgs();
        Closing?.Invoke(this, arg);
        if (arg.Cancel)
        {
            return Task.FromResult(false);
        }

        // ProduceResult runs only once Closing passes, so a vetoed close never calls it.
        RequestResult = ProduceResult();
        Closed?.Invoke(this, EventArgs.Empty);
        return Task.FromResult(true);
    }
}
