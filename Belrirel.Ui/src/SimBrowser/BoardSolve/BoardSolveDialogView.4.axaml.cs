/*
 * Code-behind for an Avalonia user control whose layout lives in markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

public partial class BoardSolveDialogView : UserControl
{
    public BoardSolveDialogView()
    {
        // Loads the markup-defined controls; they don't exist before this call.
        InitializeComponent();
    }
}
