using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimBrowser;

public class StackSizeSelectorView : DialogContent
{
    /// <summary>
    /// The XAML names this view root; tiles bind through it to reach SetValueAndCloseCommand.
    /// </summary>
    internal DialogContent root;

    public StackSizeSelectorView()
    {
        InitializeComponent();
    }

    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
        }

        var nameScope = Avalonia.Controls.NameScopeExtensions.FindNameScope(this);

        root = nameScope?.Find<DialogContent>("root");
    }
}
