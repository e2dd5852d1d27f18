/*
 * Code-behind that builds this control's layout from its markup when constructed.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class BoardCardsDialogView : UserControl
{
    public BoardCardsDialogView()
    {
        InitializeComponent();
    }
}
