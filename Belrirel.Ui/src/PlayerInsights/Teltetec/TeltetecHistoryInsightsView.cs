using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Belrirel.Ui.Features.PlayerInsights.Teltetec;

public partial class TeltetecHistoryInsightsView : UserControl
{
    public TeltetecHistoryInsightsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Loads the paired markup, whose compiled bindings expect a TeltetecHistoryInsightsViewModel
    /// DataContext.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
