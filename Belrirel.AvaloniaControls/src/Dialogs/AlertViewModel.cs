/*
 * View model for an alert dialog, holding the title, message text and error flag the view binds
 * to. It is a bool request whose result is fixed, and its Acknowledge command closes the dialog
 * through the base class's TryClose. The parameterless constructor only fills in sample content
 * for the designer preview.
 */
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.AvaloniaControls.Dialogs;

public partial class AlertViewModel : RequestViewModelBase<bool> {
  public string Message { get; set; }
  public bool IsError { get; set; }

  public AlertViewModel(string title, string message, bool isError = false) {
    this.Title = title;
    this.Message = message;
    this.IsError = isError;
  }

  /// <summary>
  /// Outside design mode this leaves Message null and IsError false, so runtime callers should use
  /// the three-argument constructor.
  /// </summary>
  public AlertViewModel() {
    if (Avalonia.Controls.Design.IsDesignMode) {
      this.Title = "Title";
      this.Message = """
                     Lorem ipsum dolor sit amet, consectetur adipiscing elit. Praesent cursus purus a ligula iaculis mollis. Phasellus quis aliquam diam, vitae consequat risus. Nulla non eros consequat, cursus augue vitae, pretium mi. In hac habitasse platea dictumst. Pellentesque a est tristique, condimentum lacus sit amet, dictum nunc. Nunc convallis porta nisl condimentum ullamcorper. Nam sit amet tempus nulla, vel suscipit mauris. Phasellus quis orci ac nunc ultricies congue. Curabitur sed lectus ac lorem commodo consequat a eu erat.

                     Suspendisse potenti. Phasellus tristique bibendum maximus. Phasellus semper quis ipsum id pharetra. Nullam commodo diam justo, et volutpat tellus dapibus vitae. Donec scelerisque sem sed lectus placerat, eu varius lorem pellentesque. Vivamus risus magna, cursus tincidunt tempor nec, convallis sit amet leo. Sed erat diam, porttitor eget facilisis at, lobortis efficitur magna. Ut quis turpis eu nisl luctus pellentesque et quis massa. Mauris diam sapien, fermentum sit amet dapibus et, placerat non metus. Pellentesque scelerisque enim nec est elementum varius. Nam id felis sed sem volutpat aliquam. Vivamus vulputate quam est. Cras porta pellentesque mauris, at eleifend est iaculis a. Vestibulum ante ipsum primis in faucibus orci luctus et ultrices posuere cubilia curae;

                     
                     """;
      this.IsError = true;
    }
  }

  /// <summary>
  /// Returns true unconditionally, since the alert offers no choice to report.
  /// </summary>
  public override bool ProduceResult() {
    return true;
  }
  
  /// <summary>
  /// The toolkit's source generator exposes this as a bindable AcknowledgeCommand, and because the
  /// method is async the command awaits it.
  /// </summary>
  [RelayCommand]
  private async Task Acknowledge() {
    await this.TryClose();
  }
}
