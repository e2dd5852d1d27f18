/*
 * Avalonia user control whose constructor only calls InitializeComponent, which loads its
 * markup-defined content.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Belrirel.Ui.Features.SimBrowser;
using Belrirel.Ui.Shared;

namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

public partial class BoardSolveDialogView : UserControl
{
    public BoardSolveDialogView()
    {
        InitializeComponent();
    }
}
