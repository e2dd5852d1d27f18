using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Avalonia.VisualTree;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Drills;

/// <summary>
/// Per-drill history list. Each attempt row shows time, result, amounts and
/// delta; the expanded content below a row is built lazily on first show.
/// </summary>
public partial class DrillHistoryView : UserControl
{
    /// <summary>
    /// The DataContext must expose Attempts and OpenAttemptCommand; each row's open button reaches
    /// that command through the named root.
    /// </summary>
    public DrillHistoryView()
    {
        InitializeComponent();
        BelrirelTokens.ApplyTheme(this);
        Classes.Add("belrirel-card-tokens");
    }
}
