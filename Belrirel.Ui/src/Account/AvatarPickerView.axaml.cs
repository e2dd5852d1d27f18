/*
 * Avalonia user control code-behind whose only work is loading its markup-defined layout.
 */
using Avalonia.Controls;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.Ui.Features.Account;

public partial class AvatarPickerView : UserControl
{
    public AvatarPickerView()
    {
        // Builds the child controls declared in the paired markup.
        InitializeComponent();
    }
}
