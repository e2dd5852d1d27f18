/*
 * Avalonia user control whose code-behind just loads its paired XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Desktop;

public partial class EditPackView : UserControl
{
    public EditPackView()
    {
        // Without this call the control's XAML content never appears.
        InitializeComponent();
    }
}
