/*
 * Code-behind for an Avalonia user control whose layout is defined in XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Desktop
{
    public partial class EditPreflopView : UserControl
    {
        public EditPreflopView()
        {
            // Loads the XAML-defined child controls into this instance.
            InitializeComponent();
        }
    }
}
