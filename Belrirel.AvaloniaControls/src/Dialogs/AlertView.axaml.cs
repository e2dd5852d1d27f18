/*
 * Code-behind that loads the alert dialog's markup when constructed.
 */
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls.Dialogs;

public partial class AlertView : DialogContent {
  public AlertView() {
    InitializeComponent();
  }
}
