/*
 * Avalonia user control with no code of its own beyond loading its XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.Drills.CustomDrills
{
    public partial class CustomDrillsLandingView : UserControl
    {
        public CustomDrillsLandingView()
        {
            // Builds the control tree from the paired XAML markup.
            InitializeComponent();
        }
    }
}
