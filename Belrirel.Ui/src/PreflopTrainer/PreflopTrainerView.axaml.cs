using Avalonia.Controls;

namespace Belrirel.Ui.Features.PreflopTrainer;

/// <summary>
/// Preflop trainer view — code-behind is intentionally minimal.
/// </summary>
public partial class PreflopTrainerView : UserControl
{
    public PreflopTrainerView()
    {
        // Loads the markup layout; without this call the view stays empty.
        InitializeComponent();
    }
}
