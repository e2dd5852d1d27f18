using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform;

namespace Belrirel.Ui.Features.Teltetec;

/// <summary>
/// Explanation modal host content. The header shows the rating chip, the
/// dialog title from the view-model and a close button; the body shows either
/// a short blurb or the quick hit and the full readout, each with its own icon.
/// </summary>
public partial class TeltetecExplanationDialogView : UserControl
{
    public TeltetecExplanationDialogView()
    {
        // Loads the AXAML tree, whose bindings are typed against TeltetecExplanationDialogViewModel
        // as the DataContext.
        InitializeComponent();
    }
}
