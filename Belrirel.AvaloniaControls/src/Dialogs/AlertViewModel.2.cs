/*
 * Backs an alert dialog that shows a title and a message, optionally flagged as an error, and
 * answers its request with a bool. The user dismisses it through the generated AcknowledgeCommand,
 * which awaits TryClose from the base class. ProduceResult always returns true, so this alert
 * reports no yes-or-no choice.
 */
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.AvaloniaControls.Dialogs;

public partial class AlertViewModel : RequestViewModelBase<bool>
{
    /// <summary>
    /// These are plain auto-properties, so setting Message or IsError after the view has bound
    /// raises no change notification from these setters.
    /// </summary>
    public string Message { get; set; }
    public bool IsError { get; set; }

    public AlertViewModel(string title, string message, bool isError = false)
    {
        Title = title;
        Message = message;
        IsError = isError;
    }

    /// <summary>
    /// Parameterless constructor for the designer; outside design mode it sets nothing and leaves
    /// all three properties at their defaults.
    /// </summary>
    public AlertViewModel()
    {
        if (Design.IsDesignMode)
        {
            Title = "Title";
            Message = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Praesent cursus purus a ligula iaculis mollis. Phasellus quis aliquam diam, vitae consequat risus. Nulla non eros consequat, cursus augue vitae, pretium mi. In hac habitasse platea dictumst. Pellentesque a est tristique, condimentum lacus sit amet, dictum nunc. Nunc convallis porta nisl condimentum ullamcorper. Nam sit amet tempus nulla, vel suscipit mauris. Phasellus quis orci ac nunc ultricies congue. Curabitur sed lectus ac lorem commodo consequat a eu erat.\n\nSuspendisse potenti. Phasellus tristique bibendum maximus. Phasellus semper quis ipsum id pharetra. Nullam commodo diam justo, et volutpat tellus dapibus vitae. Donec scelerisque sem sed lectus placerat, eu varius lorem pellentesque. Vivamus risus magna, cursus tincidunt tempor nec, convallis sit amet leo. Sed erat diam, porttitor eget facilisis at, lobortis efficitur magna. Ut quis turpis eu nisl luctus pellentesque et quis massa. Mauris diam sapien, fermentum sit amet dapibus et, placerat non metus. Pellentesque scelerisque enim nec est elementum varius. Nam id felis sed sem volutpat aliquam. Vivamus vulputate quam est. Cras porta pellentesque mauris, at eleifend est iaculis a. Vestibulum ante ipsum primis in faucibus orci luctus et ultrices posuere cubilia curae;\n\n";
            IsError = true;
        }
    }

    /// <summary>
    /// Returns true unconditionally.
    /// </summary>
    public override bool ProduceResult()
    {
        return true;
    }

    /// <summary>
    /// The toolkit generates an AcknowledgeCommand property from this method for the view to bind
    /// to.
    /// </summary>
    [RelayCommand]
    async Task Acknowledge()
    {
        await TryClose();
    }
}
