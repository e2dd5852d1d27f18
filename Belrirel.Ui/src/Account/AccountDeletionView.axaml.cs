/*
 * Code-behind for a dialog view whose layout InitializeComponent loads from its Avalonia XAML.
 */
using Avalonia.Controls;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Account;

public partial class AccountDeletionView : DialogContent
{
	public AccountDeletionView()
	{
		InitializeComponent();
	}
}
