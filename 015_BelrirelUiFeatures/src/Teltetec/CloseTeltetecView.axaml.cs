using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Teltetec;

public class CloseTeltetecView : DialogContent
{
    public CloseTeltetecView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Passing false skips loading the markup, so the dialog stays empty.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
