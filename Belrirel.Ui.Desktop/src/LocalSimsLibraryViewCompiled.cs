/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
namespace Belrirel.Ui.Desktop;

using Avalonia.Controls;

public partial class LocalSimsLibraryView : UserControl
{
    public LocalSimsLibraryView() {
        // Without this call the control shows no content.
        this.InitializeComponent();
    }
}
