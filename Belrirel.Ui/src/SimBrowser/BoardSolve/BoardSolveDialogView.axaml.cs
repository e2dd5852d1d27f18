namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

using Avalonia.Controls;

/// <summary>
/// code-behind half of <see cref="BoardSolveDialogView"/>. The view does as little
/// as possible (<c>InitializeComponent</c> + named-element references).
/// </summary>
public partial class BoardSolveDialogView : UserControl
{
    public BoardSolveDialogView()
    {
        // Loads the AXAML layout; named parts stay null until this runs.
        InitializeComponent();
    }
}
