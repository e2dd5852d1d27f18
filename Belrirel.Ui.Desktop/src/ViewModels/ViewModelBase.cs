/*
 * Gives view models validation support plus a close-request event, raised through an overridable
 * hook that the generated command reaches.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.Ui.Desktop.ViewModels;

public partial class ViewModelBase : ObservableValidator
{
    public event EventHandler? CloseRequested;

    protected virtual void OnRequestClose()
    {
        CloseRequested?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The toolkit generates a CloseCommand property from this method, which needs the class to be
    /// partial.
    /// </summary>
    [RelayCommand]
    public virtual void Close()
    {
        OnRequestClose();
    }
}
