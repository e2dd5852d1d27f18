/*
 * Record carrying an opened window, its view model and view, published via Send.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Messaging;
using System.ComponentModel;

namespace Belrirel.Ui.Features.Shared.Messages;

public record ExternalWindowOpenedMessage(Window Window, INotifyPropertyChanged ViewModel, Control View)
{
    public void Send() => WeakReferenceMessenger.Default.Send(this);
}
