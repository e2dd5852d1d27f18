/*
 * Empty record whose Send publishes it through WeakReferenceMessenger.Default.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace Belrirel.Ui.Features.Shared.Messages;

public record NavigateBackMessage
{
    public void Send() => WeakReferenceMessenger.Default.Send(this);
}
