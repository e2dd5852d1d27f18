/*
 * Avalonia user control whose constructor loads its layout from markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class CustomSizeSolveView : UserControl {
    public CustomSizeSolveView() {
        // Without this call the control shows none of its markup content.
        InitializeComponent();
    }
}
