/*
 * Avalonia user control whose layout comes entirely from its paired markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.UserLogin;

public partial class LoginView : UserControl
{
    public LoginView()
    {
        // Builds the controls declared in the markup.
        InitializeComponent();
    }
}
