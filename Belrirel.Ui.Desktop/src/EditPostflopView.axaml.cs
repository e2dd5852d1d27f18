/*
 * Avalonia user control that builds its interface from the paired markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Desktop;

public partial class EditPostflopView : UserControl
{
    public EditPostflopView()
    {
        // Loads the markup; without this call the control stays empty.
        InitializeComponent();
    }
}
