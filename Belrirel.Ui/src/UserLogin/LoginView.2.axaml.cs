/*
 * LoginView loads its XAML markup when constructed, and BuildDevLoginPanel builds in code a
 * development email/password sign-in panel: a tinted banner with a title and an explanation, two
 * text fields and a button. The fields and the button bind by name to DevEmail, DevPassword and
 * DevSignInCommand, so they resolve against whatever DataContext the returned control inherits.
 * Each input and the button get automation ids.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Skia;
using Avalonia.Svg.Skia;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.UserLogin;

public partial class LoginView : UserControl
{
    public LoginView()
    {
        AvaloniaXamlLoader.Load(this);
    }

    internal Control BuildDevLoginPanel()
    {
        var root = new StackPanel { Spacing = 16 };

        // Colors are ARGB: alpha 0x20 makes this background a faint orange tint, while the title
        // below uses full alpha 0xFF.
        var banner = new Border
        {
            Padding = new Thickness(12),
            Background = new ImmutableSolidColorBrush(0x20FF9500u),
            CornerRadius = new CornerRadius(8)
        };
        root.Children.Add(banner);

        var bannerContent = new StackPanel { Spacing = 8 };
        banner.Child = bannerContent;

        bannerContent.Children.Add(new TextBlock
        {
            Classes = { "label-s" },
            FontWeight = FontWeight.SemiBold,
            Foreground = new ImmutableSolidColorBrush(0xFFFFAA00u),
            Text = "Development Login"
        });

        bannerContent.Children.Add(new TextBlock
        {
            Classes = { "label-xs" },
            Foreground = this.FindResource("BrushGreyscale200") as IBrush,
            Text = "Email/Password login for development testing",
            TextWrapping = TextWrapping.Wrap
        });

        var emailField = new TextField
        {
            Classes = { "m" },
            Header = "Email",
            PlaceholderText = "you@example.com"
        };
        AutomationProperties.SetAutomationId(emailField, "DevEmailTextField");
        AutomationProperties.SetHelpText(emailField, "Dev email field");
        AutomationProperties.SetName(emailField, "Dev email field");
        // The binding has no Source, so it resolves DevEmail on the inherited DataContext;
        // TextBox.Text binds two-way by default, so typing writes back to it.
        emailField.Bind(TextBox.TextProperty, new Binding(nameof(LoginViewModel.DevEmail)));
        root.Children.Add(emailField);

        var passwordField = new TextField
        {
            Classes = { "m" },
            Header = "Password",
            PasswordChar = '•',
            PlaceholderText = "Password"
        };
        AutomationProperties.SetAutomationId(passwordField, "DevPasswordTextField");
        AutomationProperties.SetHelpText(passwordField, "Dev password field");
        AutomationProperties.SetName(passwordField, "Dev password field");
        passwordField.Bind(TextBox.TextProperty, new Binding(nameof(LoginViewModel.DevPassword)));
        root.Children.Add(passwordField);

        var signInButton = new SolidButton
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Classes = { "secondary", "l" },
            Content = "Dev Sign In"
        };
        AutomationProperties.SetAutomationId(signInButton, "DevSignInButton");
        // A bound command also drives the button's enabled state through CanExecute.
        signInButton.Bind(Button.CommandProperty, new Binding(nameof(LoginViewModel.DevSignInCommand)));
        root.Children.Add(signInButton);

        // The caller must attach this panel to the tree; its bindings resolve once it has a
        // DataContext.
        return root;
    }
}
